using UnityEngine;
using System.Collections;

[System.Serializable]
public class plane_manager : MonoBehaviour {
	/// <summary>
	/// Brings the plane back after delay seconds at spawn point 0..7: the points stand on a ring of
	/// radius 400 at height 200, each facing the middle. plane_info.check_state restores the rest.
	/// </summary>
	public IEnumerator reborn (float delay, int point) {
		yield return new WaitForSeconds(delay);
		transform.position = Quaternion.Euler(0, point * 45, 0) * new Vector3(0, 200, 400);
		transform.LookAt(new Vector3(0, 200, 0));
		plane_info plane_info = GetComponent<plane_info>();
		plane_info.plane_hp = plane_info.max_hp;
		plane_info.dead = false;
	}
}
