/*
 * Spawns explosion, smoke and spark effects by cloning prefab objects at a given position with
 * this object's rotation and activating each clone. The composite methods combine the single
 * spawns: sniper, dead and cg_bomb effects use a caller's position and trail count, while
 * super_effect uses this object's own position.
 */
using UnityEngine;

public class explosion_manager : MonoBehaviour {
	public GameObject explosion_big;
	public GameObject explosion_mid;
	public GameObject explosion_small;
	public GameObject smoke_big;
	public GameObject smoke_trail;
	public GameObject spark;
	
	/// <summary>
	/// Deactivates every direct child at start, so prefab templates placed under this object stay
	/// hidden. Clones are activated explicitly.
	/// </summary>
	public virtual void Start () {
		foreach (Transform it in transform) {
			it.gameObject.SetActive(false);
		}
	}
	
	public virtual void sniper_effect (Vector3 pos, int num) {
		do_smoke_trail(num, pos);
		do_explosion_mid(pos);
	}
	
	public virtual void dead_effect (Vector3 pos, int num) {
		do_smoke_trail(num, pos);
		do_explosion_big(pos);
		do_smoke_big(pos);
		do_spark(pos);
	}
	
	public virtual void cg_bomb_effect (Vector3 pos, int num) {
		do_smoke_trail(num, pos);
		do_explosion_big(pos);
		do_spark(pos);
	}
	
	/// <summary>
	/// Fires every effect type at once at this object's position, with 10 smoke trails.
	/// </summary>
	public virtual void super_effect () {
		do_smoke_trail(10, transform.position);
		do_explosion_big(transform.position);
		do_explosion_mid(transform.position);
		do_explosion_small(transform.position);
		do_smoke_big(transform.position);
		do_spark(transform.position);
	}
	
	public virtual void do_explosion_big (Vector3 pos) {
		GameObject clone = (GameObject)Instantiate(explosion_big, pos,
								        transform.rotation);
		clone.SetActive(true);
	}
	
	public virtual void do_explosion_mid (Vector3 pos) {
		GameObject clone = (GameObject)Instantiate(explosion_mid, pos,
								        transform.rotation);
		clone.SetActive(true);
	}
	
	public virtual void do_explosion_small (Vector3 pos) {
		GameObject clone = (GameObject)Instantiate(explosion_small, pos,
								        transform.rotation);
		clone.SetActive(true);
	}
	
	public virtual void do_smoke_big (Vector3 pos) {
		GameObject clone = (GameObject)Instantiate(smoke_big, pos,
								transform.rotation);
		clone.SetActive(true);
	}
	
	public virtual void do_spark (Vector3 pos) {
		GameObject clone = (GameObject)Instantiate(spark, pos,
								transform.rotation);
		clone.SetActive(true);
	}

	/// <summary>
	/// Spawns num separate trail clones at the same point. A num of zero or less spawns none.
	/// </summary>
	public virtual void do_smoke_trail (int num, Vector3 pos) {
		for (var i = 0; i < num; i++) {
			GameObject clone = (GameObject)Instantiate(smoke_trail, pos,
									transform.rotation);
			clone.SetActive(true);
		}
	}

}
