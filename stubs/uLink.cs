// Stand-in for the uLink networking library: not uLink's code. Only the members that src/ calls,
// written from those calls. Every peer lives in this one process: the copies of a view are the
// NetworkViews with the same view id, an RPC to Others calls the method on each copy, and while
// connected the owner's state is serialized into a BitStream each frame and read by each copy.
using System.IO;
using System.Linq;
using UnityEngine;

namespace uLink {
	public enum NetworkPeerType { Disconnected, Server, Client }

	public enum RPCMode { Others }

	public static class Network {
		public static NetworkPeerType peerType = NetworkPeerType.Disconnected;
	}

	public struct NetworkViewID {
		public int id;
		public bool isMine;
		public NetworkViewID(int id, bool isMine) { this.id = id; this.isMine = isMine; }
	}

	public class NetworkMessageInfo { }

	// Written and read back in order, as bytes.
	public class BitStream {
		public bool isWriting;
		readonly MemoryStream data;
		internal BitStream() { isWriting = true; data = new MemoryStream(); }
		internal BitStream(BitStream written) => data = new MemoryStream(written.data.ToArray());

		public void Serialize(ref float value) {
			if (isWriting) new BinaryWriter(data).Write(value);
			else value = new BinaryReader(data).ReadSingle();
		}
		public void Serialize(ref int value) {
			if (isWriting) new BinaryWriter(data).Write(value);
			else value = new BinaryReader(data).ReadInt32();
		}
		public void Serialize(ref bool value) {
			if (isWriting) new BinaryWriter(data).Write(value);
			else value = new BinaryReader(data).ReadBoolean();
		}
		public void Serialize(ref Vector3 value) {
			Serialize(ref value.x); Serialize(ref value.y); Serialize(ref value.z);
		}
		public void Serialize(ref Quaternion value) {
			Serialize(ref value.x); Serialize(ref value.y); Serialize(ref value.z); Serialize(ref value.w);
		}
	}

	public class NetworkView : MonoBehaviour {
		public NetworkViewID viewID;
		public bool isMine => viewID.isMine;

		NetworkView[] copies => Object.FindObjectsOfType(typeof(NetworkView)).Cast<NetworkView>().Where(v => v != this && v.viewID.id == viewID.id).ToArray();

		public void RPC(string name, RPCMode mode, params object[] args) {
			foreach (NetworkView v in copies) Engine.send_all(v.gameObject, name, args);
		}

		void LateUpdate() {
			if (Network.peerType == NetworkPeerType.Disconnected || !isMine) return;
			var stream = new BitStream();
			Engine.send_all(gameObject, "uLink_OnSerializeNetworkView", stream, new NetworkMessageInfo());
			foreach (NetworkView v in copies) Engine.send_all(v.gameObject, "uLink_OnSerializeNetworkView", new BitStream(stream), new NetworkMessageInfo());
		}
	}
}
