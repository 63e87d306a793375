/*
 * Restores normal time scale, then shortly after loads the scene named by the NextLevel
 * preference, or title if that name is shorter than two characters.
 */
using UnityEngine;

public class BlankLoader : MonoBehaviour
{
    void Awake()
    {
        Time.timeScale = 1f;
        Invoke("DelayLoad", 0.05f);
    }

    void DelayLoad()
    {
        string nextLevel = PlayerPrefs.GetString("NextLevel");
        if(nextLevel.Length>1)
            MySceneLoader.LoadLevelDirectly(nextLevel);
        else
            MySceneLoader.LoadLevelDirectly("title");
    }
}
