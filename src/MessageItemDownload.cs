/*
 * Chat item showing a file download as a row of progress images. Init shows it finished;
 * StartDownload resets it to the first image and runs DownloadIE, which lights the rest one by one
 * after random delays and logs progress, and ForceDownloadComplete runs the remaining steps at
 * once.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

internal class MessageItemDownload : AMessageItem
{
	public Text filenameText;

	public Image[] progressImages;

	private float downloadDuration;

	private string filename;

	private IEnumerator _downloadIE;

	private bool isDownloading;

	public void Init(CharacterModel charModel, string _time, string filename, float downloadDuration)
	{
		base.Init(charModel, _time, AMessageItem.MessateItemAlignment.Left, true);
		this.filename = filename;
		this.filenameText.text = filename;
		this.downloadDuration = downloadDuration;
		for (int i = 0; i < this.progressImages.Length; i++)
		{
			this.progressImages[i].enabled = true;
		}
		this.filenameText.text = filename + " (100%)";
	}

	/// <summary>
	/// Returns the sum of the delays the progress coroutine waits (all but the first), so the caller
	/// waits exactly as long as it runs.
	/// </summary>
	public float StartDownload(string charName)
	{
		this.isDownloading = true;
		this.progressImages[0].enabled = true;
		for (int i = 1; i < this.progressImages.Length; i++)
		{
			this.progressImages[i].enabled = false;
		}
		this.filenameText.text = this.filename;
		float[] randomizedDelays = this.getRandomizedDelays(this.progressImages.Length, this.downloadDuration);
		this._downloadIE = this.DownloadIE(randomizedDelays, this.filename, charName);
		base.StartCoroutine(this._downloadIE);
		return randomizedDelays.Sum() - randomizedDelays[0];
	}

	private IEnumerator DownloadIE(float[] delays, string fileName, string charName)
	{
		// Each image adds 100/count percent, truncated: with 3 images the steps show 33 and 66,
		// then 100 at the end.
		float percPart = 100f / (float)this.progressImages.Length;
		LogManager.Instance.FileDownloadStarted(this.filename, charName);
		int i = 1;
		while (i < this.progressImages.Length)
		{
			yield return new WaitForSeconds(delays[i]);
			this.progressImages[i].enabled = true;
			string downloadPercentage = ((int)(percPart * (float)i)).ToString();
			this.filenameText.text = this.filename + " (" + downloadPercentage + "%)";
			LogManager.Instance.FileDownloadProgress(downloadPercentage);
			i++;
		}
		this.filenameText.text = this.filename + " (100%)";
		LogManager.Instance.FileDownloadProgress("100");
		LogManager.Instance.FileDownloadFinished(this.filename, charName);
		this.isDownloading = false;
	}

	/// <summary>
	/// Steps the coroutine's enumerator by hand to its end; MoveNext ignores the yielded waits, so
	/// the remaining images, text and log calls happen immediately.
	/// </summary>
	public void ForceDownloadComplete()
	{
		if (this._downloadIE != null && this.isDownloading)
		{
			while (this._downloadIE.MoveNext())
			{
			}
		}
	}

	/// <summary>
	/// Each delay is base plus a random extra up to base, where base is duration/2/count, so the
	/// total lies between half and all of duration; e.g. duration 10 with 5 images gives delays of
	/// 1 to 2 s, summing to 5 to 10 s.
	/// </summary>
	private float[] getRandomizedDelays(int count, float duration)
	{
		float totalDuration = duration;
		float halfDuration = duration / 2f;
		float baseDelay = halfDuration / (float)count;
		float[] delays = new float[count];
		for (int i = 0; i < count; i++)
		{
			float delay = baseDelay;
			float extra = UnityEngine.Random.Range(0f, baseDelay);
			delay += extra;
			delays[i] = delay;
		}
		return delays;
	}
}
