using UnityEngine;

public class ScreenshotTaker : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // A w of 0 leaves the resolution unchanged; h is used only together with w.
        if (w!=0)
        {
            Screen.SetResolution(w, h, false);
        }
	}
    public int w;
    public int h;
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.S))
        {
            // Random 0-99 suffix, so file names can repeat and replace earlier shots.
            ScreenCapture.CaptureScreenshot(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "/Desktop/" + "s" + Random.Range(0,100).ToString() + ".png");
        }
	}
}
