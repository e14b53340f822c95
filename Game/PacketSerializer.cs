/*
 * Encodes and decodes five packet types in the protobuf wire format by hand, as a protobuf-net
 * type model. The library asks GetKeyImpl for a type's integer key, which is its position in
 * knownTypes, then calls Serialize or Deserialize with that key, and a switch routes to the
 * matching static Write or Read overload. Nested data travels as length-delimited sub-items:
 * Monsters holds Monster entries and Monster holds MonsterTakenDamage entries, each bracketed by
 * StartSubItem/EndSubItem on both sides. Fields holding zero, false or null are left out when
 * writing, so the reader keeps whatever values the type's constructor gives them.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;


/// <summary>
/// Sealed type model with no instance state, so one instance can serve any number of calls; all
/// field numbers and wire types live in the paired Write and Read methods below and must agree
/// between them.
/// </summary>
public sealed class PacketSerializer : ProtoBuf.Meta.TypeModel {
    
    public PacketSerializer() {
    }
    
    /// <summary>
    /// Each type's index here is its key, and the case labels in Serialize and Deserialize rely on
    /// that exact order (CreatePlayer 0 through MonsterTakenDamage 4); reordering without changing
    /// both switches sends values to the wrong Write or Read.
    /// </summary>
    private static readonly System.Type[] knownTypes = new System.Type[] {
            typeof(Packet.CreatePlayer),
            typeof(Packet.Monster),
            typeof(Packet.Monsters),
            typeof(Packet.Object),
            typeof(Packet.MonsterTakenDamage)};
    
    protected override int GetKeyImpl(System.Type type) {
        // Array.IndexOf compares types exactly, so a subclass or any unlisted type gets -1, for
        // example typeof(Packet.Monsters) yields 2 and typeof(string) yields -1.
        return global::System.Array.IndexOf(PacketSerializer.knownTypes, type);
    }
    
    /// <summary>
    /// Writes the five int fields of CreatePlayer as varints under field numbers 1 to 5; these
    /// numbers and wire types must match the Read overload below.
    /// </summary>
    private static void Write(Packet.CreatePlayer obj, ProtoBuf.ProtoWriter writer) {
        // Only the exact type is accepted; a subclass instance throws here instead of being
        // written with only its base fields.
        if ((typeof(Packet.CreatePlayer) != obj.GetType())) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Packet.CreatePlayer), obj.GetType());
        }
        // Zero is skipped, so an all-zero CreatePlayer produces an empty message; negative values
        // are still written, and as protobuf int32 varints they take ten bytes each.
        if (obj.Level != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.Level, writer);
        }
        if (obj.Species != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.Species, writer);
        }
        if (obj.Class != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.Class, writer);
        }
        if (obj.Weapon != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.Weapon, writer);
        }
        if (obj.Pet != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.Pet, writer);
        }
    }
    
    /// <summary>
    /// Decodes fields until ReadFieldHeader returns 0 at the end of the message or sub-item. A
    /// non-null obj is filled in place, so fields absent from the input keep their existing values;
    /// a null obj is created on first need. A field seen twice is simply overwritten, so the last
    /// occurrence wins.
    /// </summary>
    private static Packet.CreatePlayer Read(Packet.CreatePlayer obj, ProtoBuf.ProtoReader reader) {
        int fieldNumber;
        for (
                ; ((fieldNumber = reader.ReadFieldHeader()) > 0); ) {
            if ((fieldNumber == 1)) {
                // Creation is delayed until a field arrives, and NoteObject registers the new
                // instance with the reader for its object tracking, which is why each creation
                // point pairs the two calls.
                if ((obj == null)) {
                    obj = new Packet.CreatePlayer();
                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                }
                obj.Level = reader.ReadInt32();
                continue;
            }
            else {
                if ((fieldNumber == 2)) {
                    if ((obj == null)) {
                        obj = new Packet.CreatePlayer();
                        ProtoBuf.ProtoReader.NoteObject(obj, reader);
                    }
                    obj.Species = reader.ReadInt32();
                    continue;
                }
                else {
                    if ((fieldNumber == 3)) {
                        if ((obj == null)) {
                            obj = new Packet.CreatePlayer();
                            ProtoBuf.ProtoReader.NoteObject(obj, reader);
                        }
                        obj.Class = reader.ReadInt32();
                        continue;
                    }
                    else {
                        if ((fieldNumber == 4)) {
                            if ((obj == null)) {
                                obj = new Packet.CreatePlayer();
                                ProtoBuf.ProtoReader.NoteObject(obj, reader);
                            }
                            obj.Weapon = reader.ReadInt32();
                            continue;
                        }
                        else {
                            if ((fieldNumber == 5)) {
                                if ((obj == null)) {
                                    obj = new Packet.CreatePlayer();
                                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                }
                                obj.Pet = reader.ReadInt32();
                                continue;
                            }
                        }
                    }
                }
            }
            // Any field number not handled above is consumed and discarded with SkipField, so data
            // containing extra fields still decodes; the object is created first so that the
            // result is not null.
            if ((obj == null)) {
                obj = new Packet.CreatePlayer();
                ProtoBuf.ProtoReader.NoteObject(obj, reader);
            }
            reader.SkipField();
        }
        // Reached when the input had no fields at all, for instance the empty message written for
        // an all-zero CreatePlayer, so callers still get an instance with default values.
        if ((obj == null)) {
            obj = new Packet.CreatePlayer();
            ProtoBuf.ProtoReader.NoteObject(obj, reader);
        }
        return obj;
    }
    
    /// <summary>
    /// Writes Monster with ints and the bool as varints and the float fields as four-byte Fixed32
    /// values; the wire type in each header must agree with the write call that follows it, or the
    /// reader misparses the rest of the message.
    /// </summary>
    private static void Write(Packet.Monster obj, ProtoBuf.ProtoWriter writer) {
        if ((typeof(Packet.Monster) != obj.GetType())) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Packet.Monster), obj.GetType());
        }
        if (obj.ID != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.ID, writer);
        }
        if (obj.Code != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.Code, writer);
        }
        // The float test treats negative zero as zero, so it is omitted too, while NaN compares
        // unequal to zero and is written.
        if (obj.HP != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.HP, writer);
        }
        if (obj.X != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.X, writer);
        }
        if (obj.Y != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.Y, writer);
        }
        if (obj.TargetPlayerID != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.TargetPlayerID, writer);
        }
        // The flag is written only when true; false produces no bytes and a reader leaves IsDead
        // at its current value.
        if (obj.IsDead) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteBoolean(obj.IsDead, writer);
        }
        if (obj.DeathByPlayerID != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.DeathByPlayerID, writer);
        }
        if (obj.VelocityX != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.VelocityX, writer);
        }
        if (obj.VelocityY != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.VelocityY, writer);
        }
        // Every damage entry goes out as its own field 11 record, with nothing written for the
        // list itself; a null list and an empty list both produce no bytes and cannot be told
        // apart on reading.
        System.Collections.Generic.List<Packet.MonsterTakenDamage> list = obj.TakenDamage;
        if ((list != null)) {
            foreach (Packet.MonsterTakenDamage subValue in list) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(11, ProtoBuf.WireType.String, writer);
                // StartSubItem and EndSubItem bracket the entry so its length prefix covers
                // exactly the bytes the nested Write emits; the token from one must be passed to
                // the other.
                ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(subValue, writer);
                // Overload resolution on the static type picks the MonsterTakenDamage writer,
                // which itself rejects subclasses.
                PacketSerializer.Write(subValue, writer);
                ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    
    /// <summary>
    /// Same decoding loop as for CreatePlayer, with float fields read from Fixed32 and field 11
    /// gathering nested damage entries into a list.
    /// </summary>
    private static Packet.Monster Read(Packet.Monster obj, ProtoBuf.ProtoReader reader) {
        int fieldNumber;
        for (
                ; ((fieldNumber = reader.ReadFieldHeader()) > 0); ) {
            if ((fieldNumber == 1)) {
                if ((obj == null)) {
                    obj = new Packet.Monster();
                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                }
                obj.ID = reader.ReadInt32();
                continue;
            }
            else {
                if ((fieldNumber == 2)) {
                    if ((obj == null)) {
                        obj = new Packet.Monster();
                        ProtoBuf.ProtoReader.NoteObject(obj, reader);
                    }
                    obj.Code = reader.ReadInt32();
                    continue;
                }
                else {
                    if ((fieldNumber == 3)) {
                        if ((obj == null)) {
                            obj = new Packet.Monster();
                            ProtoBuf.ProtoReader.NoteObject(obj, reader);
                        }
                        obj.HP = reader.ReadSingle();
                        continue;
                    }
                    else {
                        if ((fieldNumber == 4)) {
                            if ((obj == null)) {
                                obj = new Packet.Monster();
                                ProtoBuf.ProtoReader.NoteObject(obj, reader);
                            }
                            obj.X = reader.ReadSingle();
                            continue;
                        }
                        else {
                            if ((fieldNumber == 5)) {
                                if ((obj == null)) {
                                    obj = new Packet.Monster();
                                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                }
                                obj.Y = reader.ReadSingle();
                                continue;
                            }
                            else {
                                if ((fieldNumber == 6)) {
                                    if ((obj == null)) {
                                        obj = new Packet.Monster();
                                        ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                    }
                                    obj.TargetPlayerID = reader.ReadInt32();
                                    continue;
                                }
                                else {
                                    if ((fieldNumber == 7)) {
                                        if ((obj == null)) {
                                            obj = new Packet.Monster();
                                            ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                        }
                                        obj.IsDead = reader.ReadBoolean();
                                        continue;
                                    }
                                    else {
                                        if ((fieldNumber == 8)) {
                                            if ((obj == null)) {
                                                obj = new Packet.Monster();
                                                ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                            }
                                            obj.DeathByPlayerID = reader.ReadInt32();
                                            continue;
                                        }
                                        else {
                                            if ((fieldNumber == 9)) {
                                                if ((obj == null)) {
                                                    obj = new Packet.Monster();
                                                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                                }
                                                obj.VelocityX = reader.ReadSingle();
                                                continue;
                                            }
                                            else {
                                                if ((fieldNumber == 10)) {
                                                    if ((obj == null)) {
                                                        obj = new Packet.Monster();
                                                        ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                                    }
                                                    obj.VelocityY = reader.ReadSingle();
                                                    continue;
                                                }
                                                else {
                                                    if ((fieldNumber == 11)) {
                                                        if ((obj == null)) {
                                                            obj = new Packet.Monster();
                                                            ProtoBuf.ProtoReader.NoteObject(obj, reader);
                                                        }
                                                        // The existing list is kept and appended to instead
                                                        // of replaced, so reading into a Monster that
                                                        // already has entries adds new ones after them;
                                                        // list0 remembers the original reference to detect
                                                        // whether a new list had to be made.
                                                        System.Collections.Generic.List<Packet.MonsterTakenDamage> list = obj.TakenDamage;
                                                        System.Collections.Generic.List<Packet.MonsterTakenDamage> list0 = list;
                                                        if ((list == null)) {
                                                            list = new System.Collections.Generic.List<Packet.MonsterTakenDamage>();
                                                        }
                                                        // Repeated entries arrive as consecutive field 11
                                                        // records; TryReadFieldHeader consumes the next
                                                        // header only when it carries the same number, so
                                                        // back-to-back entries are read in one pass. For
                                                        // example, entries, then field 3, then another
                                                        // entry: the first pass reads two, and the third is
                                                        // appended on a later pass to the list stored after
                                                        // the first.
                                                        do {
                                                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                                            // Null is passed so each entry is a fresh object
                                                            // rather than a merge into a previous element.
                                                            Packet.MonsterTakenDamage subValue = PacketSerializer.Read(((Packet.MonsterTakenDamage)(null)), reader);
                                                            ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                                            list.Add(subValue);
                                                        }
                                                        while (reader.TryReadFieldHeader(fieldNumber));
                                                        // The new list is stored only when one was created
                                                        // above; an existing list was already filled in
                                                        // place.
                                                        if (((list0 != list)
                                                                    && (list != null))) {
                                                            obj.TakenDamage = list;
                                                        }
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Unknown field numbers on a Monster are skipped, creating the object first so that
            // the result is never null.
            if ((obj == null)) {
                obj = new Packet.Monster();
                ProtoBuf.ProtoReader.NoteObject(obj, reader);
            }
            reader.SkipField();
        }
        if ((obj == null)) {
            obj = new Packet.Monster();
            ProtoBuf.ProtoReader.NoteObject(obj, reader);
        }
        return obj;
    }
    
    /// <summary>
    /// Writes the monster collection as repeated field 1, each Monster nested as a length-delimited
    /// sub-item, which in turn nests its damage entries; a null list writes an empty message.
    /// </summary>
    private static void Write(Packet.Monsters obj, ProtoBuf.ProtoWriter writer) {
        if ((typeof(Packet.Monsters) != obj.GetType())) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Packet.Monsters), obj.GetType());
        }
        System.Collections.Generic.List<Packet.Monster> list = obj.list;
        if ((list != null)) {
            foreach (Packet.Monster subValue in list) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(subValue, writer);
                PacketSerializer.Write(subValue, writer);
                ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    
    /// <summary>
    /// Reads repeated field 1 into obj.list, using the same append-and-store-if-new handling as
    /// Monster's damage entries, and skipping every other field.
    /// </summary>
    private static Packet.Monsters Read(Packet.Monsters obj, ProtoBuf.ProtoReader reader) {
        int fieldNumber;
        for (
                ; ((fieldNumber = reader.ReadFieldHeader()) > 0); ) {
            if ((fieldNumber == 1)) {
                if ((obj == null)) {
                    obj = new Packet.Monsters();
                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                }
                System.Collections.Generic.List<Packet.Monster> list = obj.list;
                System.Collections.Generic.List<Packet.Monster> list0 = list;
                if ((list == null)) {
                    list = new System.Collections.Generic.List<Packet.Monster>();
                }
                do {
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                    // Each element is read into a new Monster, so fields from one entry cannot
                    // leak into the next.
                    Packet.Monster subValue = PacketSerializer.Read(((Packet.Monster)(null)), reader);
                    ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    list.Add(subValue);
                }
                while (reader.TryReadFieldHeader(fieldNumber));
                if (((list0 != list)
                            && (list != null))) {
                    obj.list = list;
                }
                continue;
            }
            if ((obj == null)) {
                obj = new Packet.Monsters();
                ProtoBuf.ProtoReader.NoteObject(obj, reader);
            }
            reader.SkipField();
        }
        if ((obj == null)) {
            obj = new Packet.Monsters();
            ProtoBuf.ProtoReader.NoteObject(obj, reader);
        }
        return obj;
    }
    
    /// <summary>
    /// Writes Object's ID as a varint under field 1 and its X and Y as Fixed32 floats under fields
    /// 2 and 3, omitting zeros.
    /// </summary>
    private static void Write(Packet.Object obj, ProtoBuf.ProtoWriter writer) {
        if ((typeof(Packet.Object) != obj.GetType())) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Packet.Object), obj.GetType());
        }
        if (obj.ID != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.ID, writer);
        }
        if (obj.X != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.X, writer);
        }
        if (obj.Y != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.Y, writer);
        }
    }
    
    /// <summary>
    /// Reads Object's three fields, skipping any others, and returns a new default instance when
    /// the input is empty and obj was null.
    /// </summary>
    private static Packet.Object Read(Packet.Object obj, ProtoBuf.ProtoReader reader) {
        int fieldNumber;
        for (
                ; ((fieldNumber = reader.ReadFieldHeader()) > 0); ) {
            if ((fieldNumber == 1)) {
                if ((obj == null)) {
                    obj = new Packet.Object();
                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                }
                obj.ID = reader.ReadInt32();
                continue;
            }
            else {
                if ((fieldNumber == 2)) {
                    if ((obj == null)) {
                        obj = new Packet.Object();
                        ProtoBuf.ProtoReader.NoteObject(obj, reader);
                    }
                    obj.X = reader.ReadSingle();
                    continue;
                }
                else {
                    if ((fieldNumber == 3)) {
                        if ((obj == null)) {
                            obj = new Packet.Object();
                            ProtoBuf.ProtoReader.NoteObject(obj, reader);
                        }
                        obj.Y = reader.ReadSingle();
                        continue;
                    }
                }
            }
            if ((obj == null)) {
                obj = new Packet.Object();
                ProtoBuf.ProtoReader.NoteObject(obj, reader);
            }
            reader.SkipField();
        }
        if ((obj == null)) {
            obj = new Packet.Object();
            ProtoBuf.ProtoReader.NoteObject(obj, reader);
        }
        return obj;
    }
    
    /// <summary>
    /// Writes one damage record: PlayerID as a varint under field 1 and TotalDamage as a Fixed32
    /// float under field 2, each omitted when zero.
    /// </summary>
    private static void Write(Packet.MonsterTakenDamage obj, ProtoBuf.ProtoWriter writer) {
        if ((typeof(Packet.MonsterTakenDamage) != obj.GetType())) {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Packet.MonsterTakenDamage), obj.GetType());
        }
        if (obj.PlayerID != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(obj.PlayerID, writer);
        }
        if (obj.TotalDamage != 0) {
            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(obj.TotalDamage, writer);
        }
    }
    
    /// <summary>
    /// Reads one damage record; when called from the Monster reader this runs inside a sub-item, so
    /// ReadFieldHeader returns 0 at the sub-item's end rather than at the end of the whole packet.
    /// </summary>
    private static Packet.MonsterTakenDamage Read(Packet.MonsterTakenDamage obj, ProtoBuf.ProtoReader reader) {
        int fieldNumber;
        for (
                ; ((fieldNumber = reader.ReadFieldHeader()) > 0); ) {
            if ((fieldNumber == 1)) {
                if ((obj == null)) {
                    obj = new Packet.MonsterTakenDamage();
                    ProtoBuf.ProtoReader.NoteObject(obj, reader);
                }
                obj.PlayerID = reader.ReadInt32();
                continue;
            }
            else {
                if ((fieldNumber == 2)) {
                    if ((obj == null)) {
                        obj = new Packet.MonsterTakenDamage();
                        ProtoBuf.ProtoReader.NoteObject(obj, reader);
                    }
                    obj.TotalDamage = reader.ReadSingle();
                    continue;
                }
            }
            if ((obj == null)) {
                obj = new Packet.MonsterTakenDamage();
                ProtoBuf.ProtoReader.NoteObject(obj, reader);
            }
            reader.SkipField();
        }
        if ((obj == null)) {
            obj = new Packet.MonsterTakenDamage();
            ProtoBuf.ProtoReader.NoteObject(obj, reader);
        }
        return obj;
    }
    
    /// <summary>
    /// The key comes from GetKeyImpl, so a key outside 0 to 4 matches no case and writes nothing; a
    /// value whose type does not match its key fails at the cast with InvalidCastException.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest) {
        #pragma warning disable 168
        switch (key) {
            case 0:
                PacketSerializer.Write(((Packet.CreatePlayer)(value)), dest);
                break;
            case 1:
                PacketSerializer.Write(((Packet.Monster)(value)), dest);
                break;
            case 2:
                PacketSerializer.Write(((Packet.Monsters)(value)), dest);
                break;
            case 3:
                PacketSerializer.Write(((Packet.Object)(value)), dest);
                break;
            case 4:
                PacketSerializer.Write(((Packet.MonsterTakenDamage)(value)), dest);
                break;
        }
        #pragma warning restore 168
    }
    
    /// <summary>
    /// Value is either an existing instance to merge the incoming fields into or null to get a new
    /// one, and it must match the key's type or the cast throws.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source) {
        #pragma warning disable 168
        switch (key) {
            case 0:
                return PacketSerializer.Read(((Packet.CreatePlayer)(value)), source);
            case 1:
                return PacketSerializer.Read(((Packet.Monster)(value)), source);
            case 2:
                return PacketSerializer.Read(((Packet.Monsters)(value)), source);
            case 3:
                return PacketSerializer.Read(((Packet.Object)(value)), source);
            case 4:
                return PacketSerializer.Read(((Packet.MonsterTakenDamage)(value)), source);
        }
        #pragma warning restore 168
        // Reached only for a key with no case, such as -1 for an unlisted type, so the caller
        // receives null instead of an object.
        return null;
    }
}
