/*
 * Swaps any object named SUNLIGHT for a fresh lamp instance renamed SUNLIGHT, so a later
 * LampChanger replaces it, then removes itself.
 */
using UnityEngine;

public class LampChanger : MonoBehaviour
{
    public GameObject lamp;
    private string myLightName = "SUNLIGHT";

    void Awake()
    {
        GameObject lightrig = GameObject.Find(myLightName);
        if (lightrig != null)
        {
            Destroy(lightrig);
        }

        GameObject myLight = Instantiate(lamp);
        myLight.name = myLightName;

        Destroy(this);
    }
}
