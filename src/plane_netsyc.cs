/*
 * Keeps a networked plane in step across peers through uLink state serialization. The owner writes
 * position, rotation, weapon timers, hp, speeds and the dead flag. Other peers read these into
 * fields, and Update eases their local copy toward them.
 */
using UnityEngine;

[System.Serializable]
public class plane_netsyc : MonoBehaviour {
	public plane_sys plane_sys;
	public plane_info plane_info;
	public Vector3 plane_pos;
	public Quaternion plane_rot;
	public float machinegun_firetime;
	public float yanjingshe_time;
	public int plane_hp;
	public float plane_addspeed;
	public float down_speed;
	public bool dead;
	
	public void Start () {
		// Seeding from the current state keeps Update from pulling a remote plane toward the
		// origin before the first packet arrives.
		plane_pos = transform.position;
		plane_rot = transform.rotation;
		machinegun_firetime = plane_sys.machinegun_firetime;
		yanjingshe_time = plane_sys.yanjingshe_time;
		plane_hp = plane_info.plane_hp;
		plane_addspeed = plane_sys.plane_addspeed;
		down_speed = plane_sys.down_speed;
		dead = plane_info.dead;
	}
	
	public void uLink_OnSerializeNetworkView (uLink.BitStream stream, uLink.NetworkMessageInfo info) {
		if (stream.isWriting) {
			plane_pos = transform.position;
			plane_rot = transform.rotation;
			machinegun_firetime = plane_sys.machinegun_firetime;
			yanjingshe_time = plane_sys.yanjingshe_time;
			plane_hp = plane_info.plane_hp;
			plane_addspeed = plane_sys.plane_addspeed;
			down_speed = plane_sys.down_speed;
			dead = plane_info.dead;
		
			stream.Serialize(ref plane_pos);
			stream.Serialize(ref plane_rot);
			stream.Serialize(ref machinegun_firetime);
			stream.Serialize(ref yanjingshe_time);
			stream.Serialize(ref plane_hp);
			stream.Serialize(ref plane_addspeed);
			stream.Serialize(ref down_speed);
			stream.Serialize(ref dead);
		} else {
			// Reads have to match the write order and types, because the stream carries no field
			// names.
			stream.Serialize(ref plane_pos);
			stream.Serialize(ref plane_rot);
			stream.Serialize(ref machinegun_firetime);
			stream.Serialize(ref yanjingshe_time);
			stream.Serialize(ref plane_hp);
			stream.Serialize(ref plane_addspeed);
			stream.Serialize(ref down_speed);
			stream.Serialize(ref dead);
		}
	}
	
	public void Update () {
		if (!gameObject.GetComponent<uLink.NetworkView>().viewID.isMine && uLink.Network.peerType != uLink.NetworkPeerType.Disconnected) {
			if (plane_hp > 0) {
			// The target sits 2 units ahead along the heading, and at 60 fps each frame closes
			// about 3% of the gap. At zero hp, received positions are no longer applied.
			transform.position = Vector3.Lerp(transform.position, plane_pos + transform.forward * 2, Time.deltaTime * 2);
			transform.rotation = Quaternion.Lerp(transform.rotation, plane_rot, Time.deltaTime * 12);
			}
			// Timers and speeds are copied only above a threshold, so received zeros leave the
			// local values. hp and dead are always copied.
			if (machinegun_firetime > 0) plane_sys.machinegun_firetime = machinegun_firetime;
			if (yanjingshe_time > 0) plane_sys.yanjingshe_time = yanjingshe_time;
			if (plane_addspeed > 0.1f) plane_sys.plane_addspeed = plane_addspeed;
			if (down_speed > 0.1f) plane_sys.down_speed = down_speed;
			plane_info.plane_hp = plane_hp;
			plane_info.dead = dead;
		}
	}
	
	public void Main () {
	}
}
