/*
 * Draws a smoothed frames-per-second count in a small label at the bottom centre of the screen.
 */
using UnityEngine;
 
public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	int leveys = 60;
	int korkeus = 40;
	
	void Update()
	{
		// Each frame moves the average a tenth of the way toward the latest unscaled frame time.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int h = Screen.height;
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(Screen.width/2 - leveys/2, Screen.height - korkeus, leveys, korkeus);
		style.alignment = TextAnchor.UpperCenter;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.1f, 0.0f, 0.5f, 1.0f);
		float fps = 1.0f / deltaTime;
		float fps1 = Mathf.Round(fps);
		string text = fps1 + " FPS";
		GUI.Label(rect, text, style);
	}
}
