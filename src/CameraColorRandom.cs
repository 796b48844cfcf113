/*
 * Picks a random color mode from 0 to 5 for the camera's color-switching filter on load.
 */
using UnityEngine;

public class CameraColorRandom : MonoBehaviour {
	void Awake () {
        GetComponent<CameraFilterPack_Color_Switching>().Color = Random.Range(0, 6);
    }
}
