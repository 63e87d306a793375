// Stand-in for SleekRender's settings asset (a mobile post-processing renderer): the vignette switch that SleekUserSettings toggles.
using UnityEngine;

namespace SleekRender {
	public class SleekRenderSettings : ScriptableObject {
		public bool vignetteEnabled;
	}
}
