/*
 * Shows the credits for fifteen seconds once Show activates the object, turning a shared flag and
 * the camera's vignette effect on while visible and off again when hidden.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour {

	public static bool active;
	float timer;

	void OnEnable()
	{
		active = true;

		CameraController.Instance.TurnOn ();


		CameraController.Instance.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().enabled = true;
		timer = 0.0f;
	}

	void Update()
	{
		timer += Time.deltaTime;

		if (timer > 15.0f) {
			// Deactivating triggers OnDisable, which clears the flag and the effect.
			gameObject.SetActive (false);
		}
	}

	void OnDisable()
	{
		active = false;

		CameraController.Instance.Transition ();


		CameraController.Instance.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().enabled = false;
	}

	public void Show()
	{
		gameObject.SetActive (true);
	}
}
