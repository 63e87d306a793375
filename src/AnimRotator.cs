/*
 * Rotates the object toward the Euler angles x, y and z with a DOTween tween that Start builds in
 * local or world space and loops loopCount times (-1 loops forever). When stopAtGameOver is set,
 * Update kills every tween on the transform once the game ends in a loss. The stopped flag makes
 * that happen only once.
 */
using UnityEngine;
using DG.Tweening;

public class AnimRotator : MonoBehaviour {
    public Ease myEase;
    public LoopType myLoop;

    public float x;
    public float y;
    public float z;

    public bool stopAtGameOver;
    private bool stopped;
    public bool doPaused;
    public bool debug;

    public int loopCount = -1;
    public float duration = 5f;
    public bool local = true;

    /// <summary>
    /// Only axes that already have a nonzero angle get the offset, so an axis meant to stay still
    /// stays at 0. Start reads x, y and z, so this must be called before Start to affect the tween.
    /// </summary>
    public void Randomize(float seed) {
        if (x != 0f) {
            x += seed;
        }
        if (y != 0f) {
            y += seed;
        }
        if (z != 0f) {
            z += seed;
        }
    }

    void Start() {
        stopped = false; 
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        if (local) {
            // SetUpdate(doPaused) set to true lets the rotation run on unscaled time, so it keeps
            // going while time scale is zero.
            transform.DOLocalRotate(new Vector3(x, y, z), duration, RotateMode.Fast).SetEase(myEase).SetLoops(loopCount, myLoop).SetUpdate(doPaused);
        }
        else {
            transform.DORotate(new Vector3(x, y, z), duration, RotateMode.Fast).SetEase(myEase).SetLoops(loopCount, myLoop).SetUpdate(doPaused);
        }
    }

    void Update() {
        if (debug) { return; }
        if (stopAtGameOver && !stopped && (GameManager.Instance.isGameOver()) && (!GameManager.Instance.didPlayerWon()) ) {
            KillAnim();
        }
    }

    public void KillAnim() {
        stopped = true;
        transform.DOKill(false);
    }
}
