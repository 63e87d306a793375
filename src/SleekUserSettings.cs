/*
 * Swaps the post-process settings for a private copy in Start, so SetVignette changes this camera
 * only and not the shared asset. If there are no settings, the component disables itself.
 * SetVignette does nothing until the copy exists.
 */
using UnityEngine;
using SleekRender;

[RequireComponent(typeof(SleekRenderPostProcess))]
public class SleekUserSettings : MonoBehaviour {
    public SleekRenderPostProcess behaviour;

    private SleekRenderSettings m_Profile;

    public void SetVignette(bool status) {
        if (m_Profile != null) {
            m_Profile.vignetteEnabled = status;
        }
    }
    void Start () {
        DoSetup();
    }

    void DoSetup() {
        if (behaviour == null) {
            behaviour = GetComponent<SleekRenderPostProcess>();
        }
        if (behaviour.settings == null) {
            this.enabled = false;
            return;
        }

        m_Profile = Instantiate(behaviour.settings);
        behaviour.settings = m_Profile;
        
    }
}
