using UnityEngine;
using UnityEngine.SceneManagement;

public class NewBehaviourScript : MonoBehaviour {
    /// <summary>
    /// Static, so the index survives scene loads; it starts at 1 on the first press.
    /// </summary>
    static int i=0;
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            // Past the last scene in the build, the index wraps round to the first.
            i = (i + 1) % SceneManager.sceneCountInBuildSettings;
            SceneManager.LoadScene(i);
        }
	}
}
