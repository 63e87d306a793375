/*
 * Moves the object along one local axis toward targetCoordinate with a DOTween tween that loops
 * forever, using the chosen ease and loop type. Awake runs before Start, so any random change to
 * the duration is already in place when Start builds the tween.
 */
using UnityEngine;
using DG.Tweening;

public class AnimMover : MonoBehaviour {
    public enum MovementAxis {X, Y, Z }
    public MovementAxis chosenAxis;
    public Ease myEase;
    public LoopType myLoop;

    public float targetCoordinate;
    public bool relativeCoordinate;
    public float duration = 8f;
    public bool randomSeed = true;

    void Awake() {
        if (randomSeed) {
            // The jitter is up to 4% either way. For example, a duration of 8 becomes a value
            // between 7.68 and 8.32 seconds.
            float randomRange = duration * 0.04f;
            duration += Random.Range(-randomRange, randomRange);
        }
    }

    void Start() {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        switch(chosenAxis) {
            case MovementAxis.X:
                transform.DOLocalMoveX(targetCoordinate, duration, false).SetEase(myEase).SetLoops(-1, myLoop);
                break;
            case MovementAxis.Y:
                transform.DOLocalMoveY(targetCoordinate, duration, false).SetEase(myEase).SetLoops(-1, myLoop);
                break;
            case MovementAxis.Z:
                transform.DOLocalMoveZ(targetCoordinate, duration, false).SetEase(myEase).SetLoops(-1, myLoop);
                break;
        }
        
    }

}
