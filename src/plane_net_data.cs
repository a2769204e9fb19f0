/*
 * Reports this plane's configured stats to a web endpoint. Start caches plane_sys and plane_info,
 * waits 2 s, then runs update_plane_data, which packs the public fields into a form, posts it to
 * update_url and prints the reply.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class plane_net_data : MonoBehaviour {
	public plane_sys plane_sys;
	public plane_info plane_info;
	
	public string update_url;
	public string download_url;
	public int max_hp;
	public int machinegun;
	public int shootgun;
	public int sniper;
	public float plane_speed;
	public float plane_rot;
	public float max_upangle;
	public float plane_enegy_max;
	public float plane_enegy_speed;
	public int machinegun_damage;
	public float machinegun_coolspeed;
	public float machinegun_overheat_max;
	public float machinegun_dis;
	public int shootgun_damage;
	public float shootgun_dis;
	public float shootgun_reload_max;
	public int sniper_damage;
	public float sniper_dis;
	public float sniper_reload_max;
	public int plane_price;
	public int plane_type;
	public int plane_unlock;

	public IEnumerator Start () {
		plane_sys = (plane_sys)gameObject.GetComponent("plane_sys");
		plane_info = (plane_info)gameObject.GetComponent("plane_info");
		yield return new WaitForSeconds(2);
		StartCoroutine(update_plane_data());
	}
	
	public void Update () {
	
	}
	
	public IEnumerator update_plane_data () {
		WWWForm plane_www = new WWWForm();
		plane_www.AddField("name", gameObject.name);
		plane_www.AddField("max_hp", max_hp);
		plane_www.AddField("machinegun", machinegun);
		plane_www.AddField("shootgun", shootgun);
		plane_www.AddField("sniper", sniper);
		// Floats go out as text through ToString, which follows the current culture's number
		// format, while integers use the int overload of AddField.
		plane_www.AddField("plane_speed", plane_speed.ToString());
		plane_www.AddField("plane_rot", plane_rot.ToString());
		plane_www.AddField("max_upangle", max_upangle.ToString());
		plane_www.AddField("plane_enegy_max", plane_enegy_max.ToString());
		plane_www.AddField("plane_enegy_speed", plane_enegy_speed.ToString());
		plane_www.AddField("machinegun_damage", machinegun_damage);
		plane_www.AddField("machinegun_coolspeed", machinegun_coolspeed.ToString());
		plane_www.AddField("machinegun_overheat_max", machinegun_overheat_max.ToString());
		// Distances are cut to whole units, so a machinegun_dis of 130.7 is sent as 130.
		plane_www.AddField("machinegun_dis", (int)machinegun_dis);
		// Shotgun and sniper values are sent only when plane_sys holds that weapon component.
		// Otherwise damage, range and reload are each sent as 0.
		if (plane_sys.shootgun_sys) plane_www.AddField("shootgun_damage", shootgun_damage);
		else plane_www.AddField("shootgun_damage", 0);
		if (plane_sys.shootgun_sys) plane_www.AddField("shootgun_dis", (int)shootgun_dis);
		else plane_www.AddField("shootgun_dis", 0);
		if (plane_sys.shootgun_sys) plane_www.AddField("shootgun_reload_max", shootgun_reload_max.ToString());
		else plane_www.AddField("shootgun_reload_max", 0);
		if (plane_sys.sniper_sys) plane_www.AddField("sniper_damage", sniper_damage);
		else plane_www.AddField("sniper_damage", 0);
		if (plane_sys.sniper_sys) plane_www.AddField("sniper_dis", (int)sniper_dis);
		else plane_www.AddField("sniper_dis", 0);
		if (plane_sys.sniper_sys) plane_www.AddField("sniper_reload_max", sniper_reload_max.ToString());
		else plane_www.AddField("sniper_reload_max", 0);
		plane_www.AddField("plane_price", plane_price);
		plane_www.AddField("plane_type", plane_type);
		plane_www.AddField("plane_unlock", plane_unlock);
		WWW update_www = new WWW(update_url, plane_www);
		// Yielding the WWW pauses the coroutine until the request finishes.
		yield return update_www;
		print(update_www.text);
	}
	
	public void Main () {
	}
}
