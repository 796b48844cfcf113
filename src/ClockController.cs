/*
 * Shows the local time as HH:mm with a blinking colon and a click sound, tinted light while a
 * level is shown and dark while it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ClockController : MonoBehaviour
{
    private Text clockText;

    private float updateDelayTimer;
    private float soundDelayTimer;
    private bool colonSwitch;

    void Awake()
    {
        LevelLoader.onShowLevel += OnShowLevel;
        LevelLoader.onHideLevel += OnHideLevel;
    }

    void OnDestroy()
    {
        LevelLoader.onShowLevel -= OnShowLevel;
        LevelLoader.onHideLevel -= OnHideLevel;
    }

    void OnShowLevel()
    {
        clockText.color = SettingsManager.settings.lightColor;
    }

    void OnHideLevel()
    {
        clockText.color = SettingsManager.settings.darkColor;
    }

    public void Start()
    {
        clockText = GetComponent<Text>();
    }

    /// <summary>
    /// Every 0.5 seconds the text is rebuilt, and on alternate ticks the colon becomes a space, so
    /// it blinks once a second. The sound timer is checked only on ticks, so the click lands on
    /// about every second tick: at 0.51 seconds it reads 0.51, and at 1.02 it fires and resets.
    /// </summary>
    private void Update()
    {
        updateDelayTimer += Time.deltaTime;
        soundDelayTimer += Time.deltaTime;
        
        if (updateDelayTimer > 0.5f)
        {
            colonSwitch = !colonSwitch;
            updateDelayTimer = 0f;
            clockText.text = System.DateTime.Now.ToString("HH:mm");
            if (colonSwitch)
            {
                clockText.text = clockText.text.Replace(':', ' ');
            }

            if (soundDelayTimer > 1f)
            {
                soundDelayTimer = 0f;
                SoundController.Instance.ClockClick();
            }
        }
    }
}
