/*
 * StageData holds one stage's name and its unlocked and completed flags in serializable form.
 * StageIcons redraws its icons every frame: fully opaque when GeneralManager reports that stage
 * unlocked, at 0.4 alpha otherwise. It also places the selector over the icon of the current stage
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StageData {
    public bool unlocked = false;
    public bool completed = false;
    public string myName = "?";
    public StageData(string nam, bool unl) {
        myName = nam;
        unlocked = unl;
    }

}
public class StageIcons : MonoBehaviour {
	public Image selector;
	public Image[] stageIcons;
	private float tmpAlpha;
	private Color[] iconColors;
	
	void Start() {
		iconColors = new Color[stageIcons.Length];
        for (int i = 0; i < iconColors.Length; i++) {
			iconColors[i] = Color.white;	
		}
		
	}
	
	void Update() {
		for (int i = 0; i < stageIcons.Length; i++) {
			if (GeneralManager.Instance.isStageUnlocked(i)) {
				iconColors[i].a = 1f;
			}	
			else {
				iconColors[i].a = 0.4f;
			}
			stageIcons[i].color = iconColors[i];
			
		}
		selector.transform.position = stageIcons[GeneralManager.Instance.getCurrentStageIndex()].transform.position;
    }
}
