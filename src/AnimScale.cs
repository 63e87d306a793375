/*
 * Scales the object uniformly to skaalaus with one DOTween tween. Start creates the tween paused
 * and plays it at once unless manualUse is set; in that case the public methods drive it. Those
 * methods work on myTween, so Start must run before any of them is called.
 */
using UnityEngine;
using DG.Tweening;

public class AnimScale : MonoBehaviour {
    public Ease myEase;
    public LoopType myLoop;
    public bool manualUse;
    public bool rewindWhenDone;
    public bool destroyWhenDone;
    public float duration = 2.0f;
    public float skaalaus = 1.2f;
    public int loopCount = -1;
    public bool autoKill =true;
    Tween myTween;
    

    void Start() {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        CreateTween();
        if (!manualUse) {
            Play();
        }
    }

    void CreateTween() {
        // The tween runs on unscaled time. OnComplete fires only after the last loop, so with
        // loopCount -1 LoopDone is never reached.
        myTween = transform.DOScale(skaalaus, duration).SetEase(myEase).SetLoops(loopCount, myLoop).OnComplete(LoopDone).SetAutoKill(autoKill).SetUpdate(true);
        myTween.Pause();
    }

    void LoopDone() {
            if (rewindWhenDone) {
                Rewind();
            }
        
            if (destroyWhenDone) {
                Destroy(gameObject);
            }
    }

    public void Kill() {
        myTween.Kill();
    }

    public void Play() {
        myTween.PlayForward();
    }

    public void PlayBackwards() {
        myTween.PlayBackwards();
    }

    public void Pause() {
        myTween.Pause();
    }

    public void Rewind() {
        myTween.Rewind();
    }
}
