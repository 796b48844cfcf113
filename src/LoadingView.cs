/*
 * Runs a fake loading bar when the desktop starts. Progress images are enabled one at a time after
 * random delays, then a static completion event fires. After that the view hides itself and the
 * camera transitions. The static loading flag is true from the start until completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    public static Action onLoadingComplete = () => { };
    public Image[] progressImages;
    public float loadDurationMin;
    public float loadDurationMax;
    public static bool loading;
    public void Start()
    {
        LogManager.Instance.DesktopLoad();
        StartLoading();
    }

    private void StartLoading()
    {
        loading = true;
        // Stops any earlier run so that a restart never leaves two reveal sequences enabling
        // images.
        StopAllCoroutines();
        for (int i = 0; i < progressImages.Length; i++) progressImages[i].enabled = false;
        StartCoroutine(LoadingIE());
    }

    IEnumerator LoadingIE()
    {
        float[] delays = getRandomizedDelays(
            progressImages.Length,
            UnityEngine.Random.Range(loadDurationMin, loadDurationMax)
            );
        for (int i = 0; i < progressImages.Length; i++)
        {
            yield return new WaitForSeconds(delays[i]);
            progressImages[i].enabled = true;
        }
        yield return new WaitForSeconds(0.25f);
        OnLoadingComplete();
    }

    private void OnLoadingComplete()
    {
        onLoadingComplete();
        // The event fires before this object deactivates, so listeners still see the view active.
        gameObject.SetActive(false);
        loading = false;
        CameraController.Instance.Transition();
    }

    /// <summary>
    /// Each delay is the span plus a random extra below the span, so the total is at least half the
    /// duration. Example: duration 4 and count 4 give delayMax 2 and span 0.5. Each delay falls
    /// between 0.5 and 1, and the total between 2 and 4.
    /// </summary>
    float[] getRandomizedDelays(int count, float duration)
    {
        float delayMax = duration/2;
        float delaySpan = delayMax / count;
        float[] delays = new float[count];
        for (int i = 0; i < count; i++)
        {
            float delay = 0;
            delay = delaySpan;
            delay += UnityEngine.Random.Range(0, delaySpan);
            delays[i] = delay;
        }
        return delays;
    }
}
