/// <summary>
/// Draws screen-space name markers over other Player-tagged objects, using two pools of 15 marker
/// instances that Start creates as children of this camera object. find_enemy fills the first pool
/// from every Player-tagged object in the scene. find_player fills the second from Player-tagged
/// children of the camera player's root. Update reads those arrays each frame, projects each target
/// to the viewport and places its marker 2 units in front of the camera, or parks it at this
/// object's origin. The search methods run every half second once Main is called.
/// </summary>
[System.Serializable]
public class mark_sys : UnityEngine.MonoBehaviour
{
	public cam_sys cam_sys;
	public UnityEngine.GameObject target_point;
	public UnityEngine.GameObject player_target_point;
	public UnityEngine.GameObject[] enemy;
	public UnityEngine.Vector3[] view_position;
	public UnityEngine.GameObject[] target_point_all;
	public string[] enemy_name_all;
	public UnityEngine.TextMesh[] enemy_name_textmesh;
	public UnityEngine.GameObject[] player;
	public UnityEngine.Vector3[] player_view_position;
	public UnityEngine.GameObject[] player_target_point_all;
	public string[] player_name_all;
	public UnityEngine.TextMesh[] player_name_textmesh;
	public plane_info plane_info;
	public virtual void Start()
	{
		// Every per-slot array is fixed at 15 entries, and every loop in the search methods and in
		// Update is bounded by these lengths, so this count caps how many objects of each kind can
		// be marked.
		target_point_all = new UnityEngine.GameObject[15];
		player_target_point_all = new UnityEngine.GameObject[15];
		view_position = new UnityEngine.Vector3[15];
		player_view_position = new UnityEngine.Vector3[15];
		player_name_all = new string[15];
		enemy_name_all = new string[15];
		enemy_name_textmesh = new UnityEngine.TextMesh[15];
		player_name_textmesh = new UnityEngine.TextMesh[15];
		for (int index = 0; index < target_point_all.Length; index++)
		{
			// Markers are parented to this object, so setting a marker's localPosition to zero
			// later puts it back on the camera itself.
			target_point_all[index] = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(target_point, this.transform.position, target_point.transform.rotation);
			target_point_all[index].transform.parent = this.transform;
		}
		for (int index = 0; index < player_target_point_all.Length; index++)
		{
			player_target_point_all[index] = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(player_target_point, this.transform.position, player_target_point.transform.rotation);
			player_target_point_all[index].transform.parent = this.transform;
		}
	}
	/// <summary>
	/// Rebuilds the list from every object tagged Player and writes the first 15 names onto the
	/// tags in the same slots.
	/// </summary>
	public virtual void find_enemy()
	{
		if (this.cam_sys.player)
		{
			enemy = UnityEngine.GameObject.FindGameObjectsWithTag("Player");
			for (int index = 0; index < enemy.Length && index < target_point_all.Length; index++)
			{
				this.plane_info = (plane_info)enemy[index].GetComponent("plane_info");
				enemy_name_all[index] = this.plane_info.player_name;
				enemy_name_textmesh[index] = (UnityEngine.TextMesh)target_point_all[index].GetComponentInChildren(typeof(UnityEngine.TextMesh));
				enemy_name_textmesh[index].text = enemy_name_all[index];
				// The label is already written, but nulling the slot makes Update treat it as
				// empty, so objects under the same root as the camera's player keep their marker
				// parked.
				if (enemy[index].transform.root == this.cam_sys.player.transform.root)
				{
					enemy[index] = null;
				}
			}
		}
	}
	public virtual void find_player()
	{
		if (this.cam_sys.player)
		{
			// Sized by child count, and index advances for every child, not only Player-tagged
			// ones, so slot i matches child i. Non-Player children, and children past the 15 tags,
			// leave null slots, which Update skips.
			player = new UnityEngine.GameObject[this.cam_sys.player.transform.root.childCount];
			int index = 0;
			foreach (UnityEngine.Transform child in this.cam_sys.player.transform.root)
			{
				if (child.tag.Equals("Player") && index < player_target_point_all.Length)
				{
					player[index] = child.gameObject;
					this.plane_info = (plane_info)player[index].GetComponent("plane_info");
					player_name_all[index] = this.plane_info.player_name;
					player_name_textmesh[index] = (UnityEngine.TextMesh)player_target_point_all[index].GetComponentInChildren(typeof(UnityEngine.TextMesh));
					player_name_textmesh[index].text = player_name_all[index];
				}
				index++;
			}
		}
	}
	public virtual void Update()
	{
		for (int index = 0; index < view_position.Length; index++)
		{
			// A slot is tracked only if it holds an object and the camera still has a player.
			if (index < enemy.Length && enemy[index] && this.cam_sys.player)
			{
				view_position[index] = this.GetComponent<UnityEngine.Camera>().WorldToViewportPoint(enemy[index].transform.position);
				// z is the distance in world units along the camera's forward axis and is negative
				// behind it. At 2 or less, the target is behind or closer than the marker depth,
				// so the marker is parked.
				if (view_position[index].z <= 2)
				{
					if (target_point_all[index].transform.localPosition != UnityEngine.Vector3.zero)
					{
						target_point_all[index].transform.localPosition = UnityEngine.Vector3.zero;
					}
				}
				else
				{
					// For example, a target at viewport (0.5, 0.5, 100) gets its marker at the
					// screen centre, 2 units ahead of the camera, so it draws at the target's
					// on-screen spot regardless of distance.
					target_point_all[index].transform.position = this.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(new UnityEngine.Vector3(view_position[index].x, view_position[index].y, 2));
				}
			}
			else
			{
				// The zero check parks an empty slot's marker once, instead of rewriting its
				// position every frame.
				if (view_position[index] != UnityEngine.Vector3.zero)
				{
					view_position[index] = UnityEngine.Vector3.zero;
					target_point_all[index].transform.localPosition = UnityEngine.Vector3.zero;
				}
			}
		}
		for (int playerIndex = 0; playerIndex < player_view_position.Length; playerIndex++)
		{
			// Besides the checks used for the first pool, this also skips the camera's own player
			// object, so it never gets a marker.
			if (playerIndex < player.Length && player[playerIndex] && this.cam_sys.player && player[playerIndex] != this.cam_sys.player)
			{
				player_view_position[playerIndex] = this.GetComponent<UnityEngine.Camera>().WorldToViewportPoint(player[playerIndex].transform.position);
				if (player_view_position[playerIndex].z <= 2)
				{
					if (player_target_point_all[playerIndex].transform.localPosition != UnityEngine.Vector3.zero)
					{
						player_target_point_all[playerIndex].transform.localPosition = UnityEngine.Vector3.zero;
					}
				}
				else
				{
					player_target_point_all[playerIndex].transform.position = this.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(new UnityEngine.Vector3(player_view_position[playerIndex].x, player_view_position[playerIndex].y, 2));
				}
			}
			else
			{
				if (player_view_position[playerIndex] != UnityEngine.Vector3.zero)
				{
					player_view_position[playerIndex] = UnityEngine.Vector3.zero;
					player_target_point_all[playerIndex].transform.localPosition = UnityEngine.Vector3.zero;
				}
			}
		}
	}
	public virtual void Main()
	{
		// Both searches run immediately and then every 0.5 seconds, so added or removed objects
		// show up on the markers within about half a second.
		InvokeRepeating("find_enemy", 0, 0.5f);
		InvokeRepeating("find_player", 0, 0.5f);
	}
}
