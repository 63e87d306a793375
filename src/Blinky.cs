/*
 * While enabled, switches a renderer on and off on a timer. Disabling the component turns the
 * renderer back on.
 */
using UnityEngine;

public class Blinky : MonoBehaviour
{
    public Renderer visibleMesh;

    private float setBlinkRate = 0.14f;
    private float blinkRate = 0.14f;
    private float lastBlink;
    private bool renderOn = true;
    private bool disabled;

    public Blinky()
    {
    }

    public void Reset()
    {
        visibleMesh.enabled = true;
    }

    void OnEnable()
    {
        // Enabling starts in the hidden phase. lastBlink is not reset, so after a long pause the
        // first toggle can come on the very next frame.
        Blink(false);
    }

    void OnDisable()
    {
        Reset();
    }

    void Update()
    {
        if (disabled)
        {
            if (!renderOn) Blink(true);
            return;
        }

        if (Time.time > blinkRate + lastBlink)
        {
            if (renderOn)
                Blink(false);
            else
                Blink(true);

            lastBlink = Time.time;
        }
    }

    private void Blink(bool state)
    {
        visibleMesh.enabled = state;
        renderOn = state;

        // The hidden phase is half as long as the visible one: visible for 0.14 s, then hidden for
        // 0.07 s.
        if (renderOn)
            blinkRate = setBlinkRate;
        else
            blinkRate = setBlinkRate / 2f;
    }
}
