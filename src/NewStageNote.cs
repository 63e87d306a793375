/*
 * Shows the stage-unlock notice once: a positive StageWasUnlocked flag is reset to 0, the notice
 * and sound play, and after lifespan seconds the notice and this component are destroyed.
 */
using UnityEngine;

public class NewStageNote : MonoBehaviour
{
    public GameObject notifier;
    public float lifespan = 3.0f;

    // Use this for initialization
    void Start()
    {
        notifier.SetActive(false);
        if (PlayerPrefs.GetInt("StageWasUnlocked") > 0)
        {
            PlayerPrefs.SetInt("StageWasUnlocked", 0);
            notifier.SetActive(true);
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.StageUnlocked();
            }
            Invoke("Remove", lifespan);
        }
    }

    void Remove()
    {
        Destroy(notifier);
        Destroy(this);
    }
}
