/*
 * Starts at a random z angle, then lowers it by two degrees every frame, so spin speed follows
 * frame rate.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

    float speed = 2;

    void Awake()
    {
        transform.eulerAngles = new Vector3(0,0,Random.Range(0,360));
    }

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            transform.eulerAngles += new Vector3(0, 0, -speed);
        }
    }
}
