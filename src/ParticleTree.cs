/*
 * On each enable, restarts a particle system and its child systems from empty; if psParent is
 * unset, it only logs.
 */
using UnityEngine;

public class ParticleTree : MonoBehaviour
{
    public ParticleSystem psParent;
    ParticleSystem[] psChildren;

    void OnEnable()
    {
        if (psParent == null)
        {
            Debug.Log(gameObject.name+" MISSING psParent");
            return;
        }
        JustParent();
    }

    void JustParent()
    {
        // Clearing before Play drops particles left from the previous activation; the true
        // arguments include child systems.
        psParent.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        psParent.Play(true);
    }

    void EachChild()
    {
        if (psChildren == null || psChildren.Length <1)
        {
            psChildren = GetComponentsInChildren<ParticleSystem>();
        }

        foreach (ParticleSystem ps in psChildren)
        {
            ps.Clear();
            ps.Simulate(ps.duration);
            ps.Play();
        }
    }
}
