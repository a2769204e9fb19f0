using UnityEngine;

[System.Serializable]
public class ai_sys : MonoBehaviour {
	// 0 attack, 2 climb clear of the ground, 3 break away after a hit, 4 crashing.
	public int action;
	public plane_sys plane_sys;
	public GameObject target;
	public float run_time;
	
	public void Update () {
		if (action == 0) {
			find_target();
			if (target) {
				// The target's direction in the plane's own axes, scaled to 1.
				Vector3 dir = (target.transform.position - transform.position).normalized;
				float side = Vector3.Dot(dir, transform.right);
				float ahead = Vector3.Dot(dir, transform.forward);
				if (ahead < 0) side = side < 0 ? -1 : 1;
				plane_sys.move_dir = new Vector2(Mathf.Clamp(side * 5, -1, 1), Mathf.Clamp(Vector3.Dot(dir, transform.up) * 5, -1, 1));
				if (ahead > 0.995f && Vector3.Distance(target.transform.position, transform.position) < plane_sys.machinegun_sys.machinegun_dis)
					plane_sys.machinegun_firetime = 0.2f;
			}
			else plane_sys.move_dir = Vector2.zero;
		}
		else if (action == 2) {
			plane_sys.move_dir = new Vector2(0, 1);
			RaycastHit hit;
			Physics.Raycast(transform.position, -Vector3.up, out hit, 30);
			if (!(hit.collider && hit.collider.tag == "ground")) action = 0;
		}
		else if (action == 3) {
			if (Time.time > run_time) action = 0;
		}
		else if (action == 4)
			plane_sys.move_dir = Vector2.zero;
	}
	
	/// <summary>
	/// The nearest plane tagged Player under another root.
	/// </summary>
	public void find_target () {
		target = null;
		foreach (GameObject it in GameObject.FindGameObjectsWithTag("Player"))
			if (it.transform.root != transform.root && (!target || Vector3.Distance(it.transform.position, transform.position) < Vector3.Distance(target.transform.position, transform.position)))
				target = it;
	}
	
	// A hard climbing turn to a random side for 1.5 s, then back to the attack.
	public void run_away () {
		action = 3;
		run_time = Time.time + 1.5f;
		plane_sys.move_dir = new Vector2(Random.value < 0.5f ? -1 : 1, 1);
	}
	
	public void go_higher () {
		plane_sys.move_dir = new Vector2(0, 1);
	}
}
