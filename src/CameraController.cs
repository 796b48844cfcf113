/*
 * Camera effects controller, reached through the static Instance set in Awake. It plays camera
 * animations paired with sounds and toggles the filter components on the VFX event. It also ties
 * frame rate to that setting: 25 with effects and 60 without.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    public MonoBehaviour[] VFXs;
    public MonoBehaviour sepiaFX;

    private Animator _animator;

    void Awake()
    {
        Instance = this;
        _animator = GetComponent<Animator>();
        // Both handlers are removed in OnDestroy so the static events stop calling a destroyed
        // camera.
        DesktopTopPanel.OnVFXAction += OnVFX;
        LoginController.onLoginSuccess += OnLoginSuccess;
    }

    private void OnLoginSuccess() {
        // The sepia filter is on exactly when the login controller's flag is false.
        sepiaFX.enabled = !LoginController.JamesLogedIn;
    }

    void Start()
    {
        TurnOn();
    }

    void OnDestroy()
    {
        LoginController.onLoginSuccess -= OnLoginSuccess;
        DesktopTopPanel.OnVFXAction -= OnVFX;
    }

    private void OnVFX(bool state)
    {
        Application.targetFrameRate = state ? 25 : 60;

        for (int i = 0; i < VFXs.Length; i++) {
            VFXs[i].enabled = state;
        }
    }

    public void TurnOn()
    {
        _animator.Play("TurnOn");
        SoundController.Instance.TurnOn();
    }

    public void TurnOff() {
        _animator.Play("TurnOff");
        SoundController.Instance.TurnOff();
    }

    public void AfterCrash()
    {
        GetComponent<CameraFilterPack_FX_Glitch4>().enabled = true;
        GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = true;
    }

    public void Transition() {
        _animator.Play("Transition");
        SoundController.Instance.Transition();
    }

    public void Error() {
        _animator.Play("Error");
        SoundController.Instance.Error();

        // The frame-rate change lasts 0.25 seconds, then ResetFrameRate restores the value
        // matching the current VFX setting.
        Application.targetFrameRate = 0;
        Invoke("ResetFrameRate", 0.25f);
    }

    void ResetFrameRate()
    {
        Application.targetFrameRate = DesktopTopPanel.VFXActive ? 25 : 60;
    }

    public void LevelLoad()
    {
        _animator.Play("LevelLoad");
        SoundController.Instance.Transition();
    }

    public void StoppedWorking()
    {
        _animator.Play("StoppedWorking");
        SoundController.Instance.Crash();
    }
}
