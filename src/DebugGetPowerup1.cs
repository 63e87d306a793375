/*
 * Declares a component whose only member is a private string field.
 */
using UnityEngine;

public class DebugGetPowerup1 : MonoBehaviour {

	private string wantedPowerup = "?";
}
