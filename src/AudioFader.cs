/*
 * Fades a given AudioSourceExt from its current volume to zero; Set starts or restarts the fade,
 * and Update advances it each frame.
 */
using UnityEngine;

public class AudioFader : MonoBehaviour {
    private float m_t = 0;
    private float m_from;
    private float m_duration;
    private AudioSourceExt m_source;
    private bool m_fading = false;

    public void Set(AudioSourceExt source, float duration) {
        m_source = source;
        m_duration = duration;
        // The start volume is captured here, so a restart fades from the current volume.
        m_from = source.volume;
        m_t = 0;
        m_fading = true;
    }

    void Update() {
        if(m_fading) {
            m_t += Time.deltaTime / m_duration;
            if(m_t > 1) {
                m_t = 1;
            }
            m_source.volume = Mathf.Lerp(m_from, 0, m_t);
            if(m_t == 1) {
                m_fading = false;
            }
        }
    }
}
