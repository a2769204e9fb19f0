using UnityEngine;

[System.Serializable]
public class plane_sys : MonoBehaviour {
	public sniper_sys sniper_sys;
	public shootgun_sys shootgun_sys;
	public machinegun_sys machinegun_sys;
	public GameObject plane_body;
	public float plane_speed;
	public float plane_rot;
	public float max_upangle;
	public float plane_enegy_max;
	public float plane_enegy_speed;
	public float plane_enegy;
	public bool plane_out_enegy;
	public bool addspeed;
	public float plane_addspeed;
	public float down_speed;
	public Vector2 move_dir;
	public bool crash;
	public float been_hit;
	public float machinegun_firetime;
	public float yanjingshe_time;
	
	public void Start () {
		plane_enegy = plane_enegy_max;
	}
	
	public void Update () {
		// move_dir.x turns right, move_dir.y climbs, which is a negative pitch. While crashing the
		// plane is not steered and its nose drops toward the ground.
		Vector3 angle = transform.localEulerAngles;
		float pitch = angle.x > 180 ? angle.x - 360 : angle.x;
		if (crash)
			pitch = Mathf.MoveTowards(pitch, 80, plane_rot * Time.deltaTime);
		else {
			pitch = Mathf.Clamp(pitch - move_dir.y * plane_rot * Time.deltaTime, -max_upangle, max_upangle);
			angle.y += move_dir.x * plane_rot * Time.deltaTime;
		}
		transform.localEulerAngles = new Vector3(pitch, angle.y, 0);
		// down_speed eases back first, so a plane held on the ground still creeps and can climb off.
		down_speed = Mathf.Lerp(down_speed, 0, Time.deltaTime * 2);
		transform.Translate(Vector3.forward * (plane_speed + plane_addspeed - down_speed) * Time.deltaTime);
		
		// Boosting spends energy; at 0 it stops until the energy has refilled to the max.
		if (addspeed && !plane_out_enegy) {
			plane_enegy -= plane_enegy_speed * Time.deltaTime;
			if (plane_enegy <= 0) {
				plane_enegy = 0;
				plane_out_enegy = true;
				addspeed = false;
			}
		}
		else {
			plane_enegy = Mathf.MoveTowards(plane_enegy, plane_enegy_max, plane_enegy_speed * Time.deltaTime);
			if (plane_enegy >= plane_enegy_max) plane_out_enegy = false;
			plane_addspeed = Mathf.Lerp(plane_addspeed, 0, Time.deltaTime);
		}
		been_hit = Mathf.MoveTowards(been_hit, 0, Time.deltaTime);
		
		if (machinegun_firetime > 0) {
			machinegun_sys.fire_time = machinegun_firetime;
			machinegun_firetime -= Time.deltaTime;
		}
		
		// The cobra: over 1.5 s the body pitches nose-up to 80 degrees and back.
		if (yanjingshe_time > 0) {
			yanjingshe_time = Mathf.MoveTowards(yanjingshe_time, 0, Time.deltaTime);
			plane_body.transform.localEulerAngles = new Vector3(-80 * Mathf.Sin(yanjingshe_time / 1.5f * Mathf.PI), 0, 0);
		}
	}
	
	public void do_addspeed (float speed_in) {
		if (!plane_out_enegy) {
			addspeed = true;
			plane_addspeed += speed_in;
		}
	}
	
	// 1 starts the cobra unless one is running; 0, a single tap, starts nothing.
	public void do_yanjingshe (int start_in) {
		if (start_in == 1 && !(yanjingshe_time > 0)) yanjingshe_time = 1.5f;
	}
	
	public void sniper_fire () {
		if (sniper_sys) sniper_sys.sniper_fire();
	}
	
	public void shootgun_fire () {
		if (shootgun_sys) shootgun_sys.shootgun_fire();
	}
}
