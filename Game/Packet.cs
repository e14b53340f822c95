/*
 * Defines the data classes sent over Photon between players and registers each with PhotonPeer as
 * a custom type. Regist gives each class a one-byte code from its place in the list. Both
 * directions go through one shared PacketSerializer, so both ends need the same list order.
 */
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;

/// <summary>
/// Network messages between the two players. PacketSerializer writes and reads these fields.
/// </summary>
public class Packet {

    /// <summary>
    /// Lets Photon send the packet types as custom types, as the bytes PacketSerializer makes.
    /// </summary>
    public static void Regist() {
        PacketSerializer serializer = new PacketSerializer();
        System.Type[] types = { typeof(CreatePlayer), typeof(Monster), typeof(Monsters), typeof(Object), typeof(MonsterTakenDamage) };
        for (int i = 0; i < types.Length; i++) {
            System.Type type = types[i];
            // Codes run from 'A' for CreatePlayer to 'E' for MonsterTakenDamage. The lambda
            // captures the loop-local type, so each deserializer reads its own class.
            PhotonPeer.RegisterType(type, (byte)('A' + i), obj => {
                MemoryStream stream = new MemoryStream();
                serializer.Serialize(stream, obj);
                // ToArray copies only the bytes written.
                return stream.ToArray();
            }, bytes => serializer.Deserialize(new MemoryStream(bytes), null, type));
        }
    }

    public class CreatePlayer {
        public int Level;
        public int Species;
        public int Class;
        public int Weapon;
        public int Pet;
    }

    public class Monster {
        public int ID;
        public int Code;
        public float HP;
        public float X;
        public float Y;
        public int TargetPlayerID;
        public bool IsDead;
        public int DeathByPlayerID;
        public float VelocityX;
        public float VelocityY;
        /// <summary>
        /// Damage totals per player. MonsterView.addDamage finds the local player's entry, or makes
        /// one through AddTakenDamage.
        /// </summary>
        public List<MonsterTakenDamage> TakenDamage = new List<MonsterTakenDamage>();

        public MonsterTakenDamage AddTakenDamage(int playerID, float damage) {
            MonsterTakenDamage taken = new MonsterTakenDamage() { PlayerID = playerID, TotalDamage = damage };
            TakenDamage.Add(taken);
            return taken;
        }
    }

    public class Monsters {
        public List<Monster> list = new List<Monster>();
    }

    public class Object {
        public int ID;
        public float X;
        public float Y;
    }

    public class MonsterTakenDamage {
        public int PlayerID;
        public float TotalDamage;
    }
}
