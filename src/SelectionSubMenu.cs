/*
 * Switches between the stages menu (index 0) and heliMenu (index 1), starting on stages at each
 * enable; Cancel steps back. Forward moves are refused while the current stage is locked. Each
 * switch shows heliMeshRoot together with heliMenu and reports the menu phase to GeneralManager.
 */
using UnityEngine;
using System.Collections;

public class SelectionSubMenu : MonoBehaviour {

	public GameObject blackFrame;
	public GameObject heliMenu;
	public GameObject stagesMenu;
	public GameObject wavesMenu;
	public GameObject heliMeshRoot;
	private int currentMenu;

	void OnEnable () {
		currentMenu = 0;
		SwitchMenu(currentMenu);
	}

	/// <summary>
	/// Toggles visibility without touching currentMenu or the phase, so a later SwitchMenu(dir)
	/// moves from the old index.
	/// </summary>
	public void SwitchMenu () {
		heliMenu.SetActive(!heliMenu.activeSelf);
		stagesMenu.SetActive(!stagesMenu.activeSelf);
		heliMeshRoot.SetActive(heliMenu.activeSelf);
	}

	void Update () {
		if (Input.GetButtonDown("Cancel")) {
			SwitchMenu(-1);
		}
	}

	public void SwitchMenu (int dir) {
		if (dir > 0 &&
			GeneralManager.Instance.isStageUnlocked(GeneralManager.Instance.getCurrentStageIndex()) == false) {
			Debug.Log("Stage "+ GeneralManager.Instance.getCurrentStageIndex() + " locked.");
			return;
		}

		currentMenu += dir;
		// The index clamps to 0..1, e.g. 1 plus 1 stays 1.
		if (currentMenu > 1) {
			currentMenu = 1;
		} else if (currentMenu < 0) {
			currentMenu = 0;
		}
		if (currentMenu == 1) {
			heliMenu.SetActive(true);
			stagesMenu.SetActive(false);
			wavesMenu.SetActive(false);
		} else if (currentMenu == 0) {
			heliMenu.SetActive(false);
			stagesMenu.SetActive(true);
			wavesMenu.SetActive(false);
		} else if (currentMenu == 2) {
			heliMenu.SetActive(false);
			stagesMenu.SetActive(false);
			wavesMenu.SetActive(true);
		}
		heliMeshRoot.SetActive(heliMenu.activeSelf);
		if (heliMenu.activeSelf == true) {
			GeneralManager.Instance.ChangeMenu(MenuPhase.Vehicle);
		} else {
			GeneralManager.Instance.ChangeMenu(MenuPhase.Stage);
		}
	}

	IEnumerator PreSelect () {
		yield return StartCoroutine(BlackFrame());
		// The menus swap one frame after the black frame appears, and the frame hides in that same
		// frame.
		heliMenu.SetActive(!heliMenu.activeSelf);
		stagesMenu.SetActive(!stagesMenu.activeSelf);
		yield return StartCoroutine(RemoveBlackFrame());
	}

	IEnumerator BlackFrame () {
		blackFrame.SetActive(true);
		yield return null;
	}

	IEnumerator RemoveBlackFrame () {
		blackFrame.SetActive(false);
		yield return null;
	}
}
