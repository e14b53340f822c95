// Stand-in for Photon PUN (game server, not rebuilt): an offline room whose players and master flag the
// host sets. What is sent (RPCs and OnPhotonSerializeView writes) is encoded to bytes, through the types
// registered with PhotonPeer.RegisterType, and kept in PhotonNetwork.Sent; PhotonView.Receive delivers bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon {
  public delegate byte[] SerializeMethod(object customObject);
  public delegate object DeserializeMethod(byte[] serializedCustomObject);

  public class PhotonPeer {
    internal static Dictionary<Type, (byte code, SerializeMethod write)> writers = new Dictionary<Type, (byte, SerializeMethod)>();
    internal static Dictionary<byte, DeserializeMethod> readers = new Dictionary<byte, DeserializeMethod>();

    public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor) {
      writers[customType] = (code, serializeMethod);
      readers[code] = constructor;
      return true;
    }
  }
}

public enum PhotonTargets { All, Others, MasterClient }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonPlayer {
  public int ID { get; }
  internal PhotonPlayer(int id) { ID = id; }
}

public class PhotonMessage {
  public string Name;
  public PhotonView View;
  public byte[] Data;
}

public class PhotonStream {
  internal List<object> items;
  int next;
  public bool isWriting { get; }
  public bool isReading => !isWriting;

  internal PhotonStream(bool write, List<object> items) {
    isWriting = write;
    this.items = items;
  }

  public void SendNext(object obj) { items.Add(obj); }
  public object ReceiveNext() => items[next++];
}

public static class PhotonNetwork {
  public static bool connected { get; private set; }
  public static bool isMasterClient { get; private set; }
  public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1);
  public static PhotonPlayer[] playerList { get; private set; } = new PhotonPlayer[0];
  public static List<PhotonMessage> Sent = new List<PhotonMessage>();

  // Players get the ids 1..playerCount.
  public static void SetOfflineRoom(int playerCount, int localPlayerID, bool isMaster) {
    playerList = Enumerable.Range(1, playerCount).Select(i => new PhotonPlayer(i)).ToArray();
    player = playerList.FirstOrDefault(p => p.ID == localPlayerID) ?? new PhotonPlayer(localPlayerID);
    isMasterClient = isMaster;
    connected = true;
  }

  internal static void Reset() {
    connected = isMasterClient = false;
    player = new PhotonPlayer(-1);
    playerList = new PhotonPlayer[0];
    Sent.Clear();
  }

  // The name, then each argument: a tag byte (0 null, 1 int, 2 float, 3 bool, 4 string, 5 registered
  // type: its code byte and length-prefixed bytes).
  public static byte[] Encode(string name, params object[] args) {
    var stream = new MemoryStream();
    var w = new BinaryWriter(stream);
    w.Write(name);
    w.Write(args.Length);
    foreach (var a in args) {
      if (a == null) w.Write((byte)0);
      else if (a is int i) { w.Write((byte)1); w.Write(i); }
      else if (a is float f) { w.Write((byte)2); w.Write(f); }
      else if (a is bool b) { w.Write((byte)3); w.Write(b); }
      else if (a is string s) { w.Write((byte)4); w.Write(s); }
      else {
        if (!PhotonPeer.writers.TryGetValue(a.GetType(), out var t)) throw new ArgumentException("Photon cannot send the type " + a.GetType());
        var data = t.write(a);
        w.Write((byte)5);
        w.Write(t.code);
        w.Write(data.Length);
        w.Write(data);
      }
    }
    return stream.ToArray();
  }

  public static object[] Decode(byte[] data, out string name) {
    var r = new BinaryReader(new MemoryStream(data));
    name = r.ReadString();
    var args = new object[r.ReadInt32()];
    for (int i = 0; i < args.Length; i++) {
      switch (r.ReadByte()) {
        case 1: args[i] = r.ReadInt32(); break;
        case 2: args[i] = r.ReadSingle(); break;
        case 3: args[i] = r.ReadBoolean(); break;
        case 4: args[i] = r.ReadString(); break;
        case 5:
          var read = PhotonPeer.readers[r.ReadByte()];
          args[i] = read(r.ReadBytes(r.ReadInt32()));
          break;
      }
    }
    return args;
  }

  // Each frame while connected: every view with an observed component writes; a non-empty write is sent.
  internal static void Serialize() {
    if (!connected) return;
    foreach (var view in Engine.All<PhotonView>()) {
      if (view.observed == null) continue;
      var stream = new PhotonStream(true, new List<object>());
      Engine.Call(view.observed, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
      try {
        if (stream.items.Count > 0)
          Sent.Add(new PhotonMessage { Name = "OnPhotonSerializeView", View = view, Data = Encode("OnPhotonSerializeView", stream.items.ToArray()) });
      }
      catch (Exception e) {
        Debug.LogException(e);
      }
    }
  }
}

public class PhotonView : MonoBehaviour {
  public Component observed;

  // Recorded in PhotonNetwork.Sent; a target that includes this client also runs it here.
  public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
    var data = PhotonNetwork.Encode(methodName, parameters);
    PhotonNetwork.Sent.Add(new PhotonMessage { Name = methodName, View = this, Data = data });
    if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient) Receive(data);
  }

  // Calls the [PunRPC] methods of that name on this object's components, or the observed component's
  // OnPhotonSerializeView with a reading stream.
  public void Receive(byte[] data) {
    var args = PhotonNetwork.Decode(data, out var name);
    if (name == "OnPhotonSerializeView") {
      Engine.Call(observed, name, new PhotonStream(false, args.ToList()), new PhotonMessageInfo());
      return;
    }
    bool found = false;
    foreach (var b in GetComponents<MonoBehaviour>()) {
      var m = Engine.Find(b.GetType(), name);
      if (m != null && m.IsDefined(typeof(PunRPC), true)) found |= Engine.Call(b, name, args);
    }
    if (!found) Debug.LogError("PhotonView of " + this.name + " has no [PunRPC] method " + name);
  }
}
