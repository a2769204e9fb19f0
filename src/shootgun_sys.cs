/*
 * Fires a shotgun. Update runs shootgun_reload down in seconds, and shootgun_fire acts only at
 * zero. It damages each plane its pellets struck, locally and also by RPC when networked, with 1
 * as the third argument.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class shootgun_sys : MonoBehaviour {
	public int shootgun_damage;
	public float shootgun_dis;
	public float shootgun_reload_max;
	public float shootgun_reload;
	
	public void Update () {
		shootgun_reload = Mathf.MoveTowards(shootgun_reload, 0, Time.deltaTime);
	}
	
	/// <summary>
	/// Eight pellets spread around the plane's aim, up to shootgun_dis; each plane of another root
	/// that a pellet hits takes shootgun_damage once.
	/// </summary>
	public void shootgun_fire () {
		if (shootgun_reload > 0) return;
		List<GameObject> enemies = new List<GameObject>();
		for (int i = 0; i < 8; i++) {
			RaycastHit hit;
			// Each sideways part lies within ±0.08 of forward, which spreads a pellet up to about
			// 4.6 degrees off the aim.
			Physics.Raycast(transform.position, transform.forward + transform.right * Random.Range(-0.08f, 0.08f) + transform.up * Random.Range(-0.08f, 0.08f), out hit, shootgun_dis);
			if (hit.collider && hit.collider.tag == "Player" && hit.transform.root != transform.root && !enemies.Contains(hit.collider.gameObject))
				enemies.Add(hit.collider.gameObject);
		}
		string playername = GetComponent<plane_info>().player_name;
		foreach (GameObject enemy in enemies) {
			((plane_info)enemy.GetComponent("plane_info")).gotdamage(shootgun_damage, playername, 1);
			if (uLink.Network.peerType != uLink.NetworkPeerType.Disconnected) enemy.GetComponent<uLink.NetworkView>().RPC("gotdamage", uLink.RPCMode.Others, shootgun_damage, playername, 1);
		}
		// The reload is set whether or not anything was hit; with 2 from the scene, the next shot
		// comes 120 frames later.
		shootgun_reload = shootgun_reload_max;
	}
}
