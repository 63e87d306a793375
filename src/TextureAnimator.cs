/*
 * Cycles the renderer's main texture through m_Textures, one step every flickerRate seconds. It
 * can also sway the texture offset along X and/or Y with a sine wave of amplitude 0.5. Lista only
 * chooses which texture is current; Update assigns both the texture and the offset to the material
 * every frame.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour {
    public Renderer m_Renderer;
    public Texture[] m_Textures;
    private int i = 0;
    public float flickerRate = 0.09f;
    private float nextFlicker;
    private Texture currentTexture;

    [Space(10)]
    [Header("Extrat")]
    public bool animateXTranslation;
    public bool animateYTranslation;
    public float translationSpeed = 20f;
    private float offsetX;
    private float offsetY;

    void Start() {
        // If no renderer is assigned, uses a Renderer on this object.
        if (m_Renderer == null && GetComponent<Renderer>() != null) {
            m_Renderer = GetComponent<Renderer>();
        }

    }

    void Update() {
        if (Time.time > nextFlicker) {
            Lista();
            nextFlicker = Time.time + flickerRate;
        }
        m_Renderer.material.mainTexture = currentTexture;
        if (animateXTranslation || animateYTranslation) {
            if (animateXTranslation) {
                offsetX = 0.5f * Mathf.Sin(Time.time * translationSpeed);
            }
            if (animateYTranslation) {

                offsetY = 0.5f * Mathf.Sin(Time.time * translationSpeed);
            }
        }
        else {
            // When neither axis is animated, the offset returns to zero. When only one axis is
            // animated, the other keeps its last value.
            offsetX = 0.0f;
            offsetY = 0.0f;
        }
        m_Renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }

    void Lista() {
        i++;
        // Wraps to 0 after the last texture. Because i is incremented first, 3 textures are shown
        // in the order 1, 2, 0, 1 and so on. A null entry leaves the previous texture on screen.
        if (i >= m_Textures.Length || i < 0) {
            i = 0;
        }
        if (m_Textures == null || m_Textures.Length <= 0 || m_Textures[i] == null) {
            return;
        }
        currentTexture = m_Textures[i];
    }
}
