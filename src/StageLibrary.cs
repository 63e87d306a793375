/*
 * Lets the player browse stage prefabs one at a time and stores the choice in PlayerPrefs under
 * StageIndex. Start and Browse both set busy and run PreSelect. PreSelect shows blackFrame,
 * destroys the previous stage through its StagePooler, instantiates the selected stage and hides
 * the frame again. Browse is ignored while busy is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StageLibrary : MonoBehaviour 
{
    public GameObject blackFrame;
    public StagePooler[] stages;

    [SerializeField]
    private GameObject currentStage;
    private int index;
    private bool busy;
	
    #region METHODS
    void Start()
    {
        // Returns 0 when nothing is stored; a stored index beyond the current stages array is
        // wrapped by ConfirmIndex.
        index = PlayerPrefs.GetInt("StageIndex");
        ConfirmIndex();
        busy = true;
        StartCoroutine(PreSelect());
    }
    
    //--------------------------------------------------------------------------------------------
    public void Browse(int dir)
    {
        if (busy) { return; }

        busy = true;
        index += dir;
        ConfirmIndex();

        SoundManager.Instance.MenuClick();

        StartCoroutine(PreSelect());
    }
    
    //--------------------------------------------------------------------------------------------
    void ConfirmIndex()
    {
        // Wraps by resetting, not by modulo. With 3 stages, index 3 or 7 becomes 0, and -1 or -4
        // becomes 2.
        if (index >= stages.Length)
            index = 0;
        else if (index < 0)
            index = stages.Length - 1;
    }
    
    //--------------------------------------------------------------------------------------------
    void Reset()
    {
        if (currentStage != null)
        {
            // Teardown is left to the stage's own StagePooler, which destroys its pieces and the
            // stage object itself.
            currentStage.GetComponent<StagePooler>().DestroyStage();
            currentStage = null;
        }
    }
    
    //--------------------------------------------------------------------------------------------
    IEnumerator PreSelect()
    {
        // Each step is awaited in order, so the old stage is removed and the new one built while
        // blackFrame is active.
        yield return StartCoroutine(BlackFrame());
        yield return StartCoroutine(Select());
        yield return StartCoroutine(RemoveBlackFrame());
    }
    
    //--------------------------------------------------------------------------------------------
    IEnumerator Select()
    {
        if(currentStage != null)
        {
            Reset();
        }

        PlayerPrefs.SetInt("StageIndex", index);

        currentStage = Instantiate(stages[index].gameObject, Vector3.zero, Quaternion.identity);

        // busy is cleared here, before RemoveBlackFrame runs, so Browse can be accepted again
        // while the frame is still shown.
        busy = false;

        yield return null;
    }
    
    //--------------------------------------------------------------------------------------------
    IEnumerator BlackFrame()
    {
        if (blackFrame != null)
            blackFrame.SetActive(true);

        yield return null;
    }
    
    //--------------------------------------------------------------------------------------------
    IEnumerator RemoveBlackFrame()
    {
        if (blackFrame != null)
            blackFrame.SetActive(false);

        yield return null;
    }
    #endregion
}
