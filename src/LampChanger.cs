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
            Destroy(lightrig.gameObject);
        }

        GameObject myLight = (GameObject)Instantiate(lamp);
        myLight.name = myLightName;

        Destroy(this);
    }
}
