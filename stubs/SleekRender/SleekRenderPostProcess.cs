// Stand-in for SleekRender's post-process component (a mobile post-processing renderer): holds the settings that SleekUserSettings copies and changes. Renders nothing.
using UnityEngine;

namespace SleekRender {
	public class SleekRenderPostProcess : MonoBehaviour {
		public SleekRenderSettings settings;
	}
}
