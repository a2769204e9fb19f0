/*
 * Static tallies shared across scripts, which the start prints after each run.
 */
using UnityEngine;

[System.Serializable]
public class ingame_ui : MonoBehaviour {
	public static int enemy_killed;
	public static bool player_dead;
}
