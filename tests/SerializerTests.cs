/*
 * Round-trips packet and item-collection objects through protobuf-net type models, and checks
 * exact wire bytes and failure cases. Write serializes into a memory stream and returns the bytes.
 * Read turns those bytes back into a T. Each call builds its own serializer instance, so writing
 * and reading share only the bytes.
 */
using ProtoBuf.Serializers;
using Xunit;

public class SerializerTests
{
    static byte[] Write(ProtoBuf.Meta.TypeModel model, object value)
    {
        var stream = new MemoryStream();
        model.Serialize(stream, value);
        return stream.ToArray();
    }

    static T Read<T>(ProtoBuf.Meta.TypeModel model, byte[] bytes)
    {
        // Passing null as the existing value makes the model create a new T rather than merge into
        // an instance.
        return (T)model.Deserialize(new MemoryStream(bytes), null, typeof(T));
    }

    [Fact]
    public void MonstersRoundTripWithEveryField()
    {
        var monsters = new Packet.Monsters();
        var first = new Packet.Monster { ID = 10001, Code = 1, HP = 300, X = -8, Y = 1.5f, TargetPlayerID = 2, IsDead = true, DeathByPlayerID = 2, VelocityX = 0.5f, VelocityY = -1 };
        first.AddTakenDamage(1, 120);
        first.AddTakenDamage(2, 200.5f);
        monsters.list.Add(first);
        monsters.list.Add(new Packet.Monster { ID = 10002, Code = 3, HP = 50, X = 8 });

        var back = Read<Packet.Monsters>(new PacketSerializer(), Write(new PacketSerializer(), monsters));

        Assert.Equal(2, back.list.Count);
        var m = back.list[0];
        Assert.Equal((10001, 1, 300f, -8f, 1.5f, 2, true, 2, 0.5f, -1f), (m.ID, m.Code, m.HP, m.X, m.Y, m.TargetPlayerID, m.IsDead, m.DeathByPlayerID, m.VelocityX, m.VelocityY));
        // The order is checked as well: damage entries must come back in the order AddTakenDamage
        // added them.
        Assert.Equal(new[] { (1, 120f), (2, 200.5f) }, m.TakenDamage.Select(d => (d.PlayerID, d.TotalDamage)));
        Assert.Equal((10002, 3, 50f, 8f, false), (back.list[1].ID, back.list[1].Code, back.list[1].HP, back.list[1].X, back.list[1].IsDead));
        // The second monster set no Y, velocity or damage, so its damage list must come back empty
        // rather than null, because Assert.Empty fails on null.
        Assert.Empty(back.list[1].TakenDamage);
    }

    [Fact]
    public void CreatePlayerWritesOnlyNonZeroFields()
    {
        // 0x08 is field 1 with varint wire type (1 << 3 | 0), and 0x03 is the value 3. Any
        // zero-valued field that was written would add bytes, so this exact array shows that
        // defaults are left out.
        Assert.Equal(new byte[] { 0x08, 0x03 }, Write(new PacketSerializer(), new Packet.CreatePlayer { Level = 3 }));
    }

    class DerivedMonster : Packet.Monster { }

    [Fact]
    public void SubclassOfPacketTypeThrows()
    {
        var monsters = new Packet.Monsters();
        monsters.list.Add(new DerivedMonster { ID = 1 });
        // A subclass of a packet type makes writing throw InvalidOperationException instead of
        // being written as its base type.
        Assert.Throws<InvalidOperationException>(() => Write(new PacketSerializer(), monsters));
    }

    [Fact]
    public void UnknownFieldIsSkipped()
    {
        // field 9 (varint 7), then Level = 3
        var player = Read<Packet.CreatePlayer>(new PacketSerializer(), new byte[] { 0x48, 0x07, 0x08, 0x03 });
        // 0x48 is 9 << 3 | 0. Skipping its one-byte value lines the reader up on 0x08, so Level
        // reads 3 and Species keeps its default.
        Assert.Equal(3, player.Level);
        Assert.Equal(0, player.Species);
    }

    [Fact]
    public void ItemCollectionRoundTrips()
    {
        var data = new ItemCollectionData();
        data.data[1] = true;
        data.data[5] = false;
        // Key 1024 needs a two-byte varint, and the false entry checks that false values are kept
        // rather than dropped.
        data.data[1024] = true;

        var back = Read<ItemCollectionData>(new ItemCollectionSerializer(), Write(new ItemCollectionSerializer(), data));

        // Both sides are sorted by key because dictionary enumeration order is not fixed.
        Assert.Equal(data.data.OrderBy(p => p.Key), back.data.OrderBy(p => p.Key));
    }

    [Fact]
    public void ItemCollectionKeyTwiceThrows()
    {
        // two field-1 entries, each the pair (key 7, true)
        var bytes = new byte[] { 0x0A, 0x04, 0x08, 0x07, 0x10, 0x01, 0x0A, 0x04, 0x08, 0x07, 0x10, 0x01 };
        // ThrowsAny accepts any exception type, so the test only requires that a repeated key
        // fails instead of the second entry overwriting the first.
        Assert.ThrowsAny<Exception>(() => Read<ItemCollectionData>(new ItemCollectionSerializer(), bytes));
    }
}
