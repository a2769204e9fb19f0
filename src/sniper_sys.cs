/*
 * A single-shot sniper. Update runs sniper_reload down in seconds, and sniper_fire refuses while
 * it is above zero. A hit does damage with 2 as the third argument, locally and by RPC when
 * networked, and then the reload restarts, hit or miss.
 */
using UnityEngine;

[System.Serializable]
public class sniper_sys : MonoBehaviour {
	public int sniper_damage;
	public float sniper_dis;
	public float sniper_reload_max;
	public float sniper_reload;
	
	public void Update () {
		sniper_reload = Mathf.MoveTowards(sniper_reload, 0, Time.deltaTime);
	}
	
	/// <summary>
	/// One ray along the plane's aim, up to sniper_dis; only a plane of another root is hurt.
	/// </summary>
	public void sniper_fire () {
		if (sniper_reload > 0) return;
		RaycastHit hit;
		Physics.Raycast(transform.position, transform.forward, out hit, sniper_dis);
		if (hit.collider && hit.collider.tag == "Player" && hit.transform.root != transform.root) {
			string playername = GetComponent<plane_info>().player_name;
			((plane_info)hit.collider.gameObject.GetComponent("plane_info")).gotdamage(sniper_damage, playername, 2);
			if (uLink.Network.peerType != uLink.NetworkPeerType.Disconnected) hit.collider.GetComponent<uLink.NetworkView>().RPC("gotdamage", uLink.RPCMode.Others, sniper_damage, playername, 2);
		}
		sniper_reload = sniper_reload_max;
	}
}
