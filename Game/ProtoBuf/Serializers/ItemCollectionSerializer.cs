/*
 * Reads and writes ItemCollectionData in protobuf wire format, treating its int-to-bool dictionary
 * as repeated field 1. Each dictionary entry travels as a length-delimited sub-message, with the
 * key in field 1 and the value in field 2. The base TypeModel calls GetKeyImpl to turn a Type into
 * an index in knownTypes. Serialize and Deserialize then switch on that index to the matching
 * Write or Read overload. The dictionary overloads call the pair overloads directly, without going
 * back through the key lookup.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Serializers
{
    public sealed class ItemCollectionSerializer : global::ProtoBuf.Meta.TypeModel
    {
        public ItemCollectionSerializer()
        {
        }

        /// <summary>
        /// The array order fixes the keys: ItemCollectionData is 0 and the pair type is 1, which
        /// must match the cases in Serialize and Deserialize.
        /// </summary>
        private static readonly global::System.Type[] knownTypes = new global::System.Type[] { typeof(global::ItemCollectionData), typeof(global::System.Collections.Generic.KeyValuePair<int, bool>) };
        private static void Write(global::ItemCollectionData instance, global::ProtoBuf.ProtoWriter dest)
        {
            // Only the exact type is accepted, so a derived instance throws instead of being
            // written as the base type.
            if (instance.GetType() != typeof(global::ItemCollectionData))
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::ItemCollectionData), instance.GetType());
            global::System.Collections.Generic.Dictionary<int, bool> data = instance.data;
            // A null dictionary writes no field 1 at all, so on the wire it looks the same as an
            // empty one.
            if (data != null)
            {
                foreach (global::System.Collections.Generic.KeyValuePair<int, bool> pair in data)
                {
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                    // The token pairs this call with EndSubItem, which closes the entry's
                    // length-delimited body.
                    global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                    Write(pair, dest);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
                }
            }
        }
        private static global::ItemCollectionData Read(global::ItemCollectionData instance, global::ProtoBuf.ProtoReader source)
        {
            int fieldNumber;
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        {
                            // The object is created lazily on the first field that is read.
                            if (instance == null)
                            {
                                instance = new global::ItemCollectionData();
                                global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                            }
                            var value = instance.data;
                            // Keeping the original reference means the dictionary is assigned back
                            // only when a new one had to be created here.
                            var tmp = value;
                            if (value == null)
                                value = new global::System.Collections.Generic.Dictionary<int, bool>();
                            // TryReadFieldHeader consumes further field-1 headers that follow
                            // directly, so a run of entries is read in one pass.
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                global::System.Collections.Generic.KeyValuePair<int, bool> pair = Read(default(global::System.Collections.Generic.KeyValuePair<int, bool>), source);
                                // Entries are added through the ICollection Add method of
                                // Dictionary, so a key that repeats in the stream throws instead
                                // of overwriting.
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<int, bool>>)value).Add(pair);
                            }
                            while (source.TryReadFieldHeader(fieldNumber));
                            if (!object.ReferenceEquals(tmp, value))
                                instance.data = value;
                        }
                        continue;
                }
                // An unknown field still forces the instance to exist before the field is skipped.
                if (instance == null)
                {
                    instance = new global::ItemCollectionData();
                    global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                source.SkipField();
            }
            // An empty message still returns a new instance rather than null.
            if (instance == null)
            {
                instance = new global::ItemCollectionData();
                global::ProtoBuf.ProtoReader.NoteObject(instance, source);
            }
            return instance;
        }
        private static void Write(global::System.Collections.Generic.KeyValuePair<int, bool> instance, global::ProtoBuf.ProtoWriter dest)
        {
            // The key and value are always written, even when they are 0 or false.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.Key, dest);
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(instance.Value, dest);
        }
        private static global::System.Collections.Generic.KeyValuePair<int, bool> Read(global::System.Collections.Generic.KeyValuePair<int, bool> instance, global::ProtoBuf.ProtoReader source)
        {
            int fieldNumber;
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        // KeyValuePair is immutable, so each field rebuilds the pair and keeps the
                        // other half. A missing field leaves the default, so a body that holds
                        // only field 2 = true reads as (0, true). If a field repeats, the last one
                        // wins.
                        instance = new global::System.Collections.Generic.KeyValuePair<int, bool>(source.ReadInt32(), instance.Value);
                        continue;
                    case 2:
                        instance = new global::System.Collections.Generic.KeyValuePair<int, bool>(instance.Key, source.ReadBoolean());
                        continue;
                }
                source.SkipField();
            }
            return instance;
        }
        internal static object ReadKeyValuePair(object value, global::ProtoBuf.ProtoReader source)
        {
            // A null boxed value falls through to reading into a default pair.
            if (value != null)
                return Read((global::System.Collections.Generic.KeyValuePair<int, bool>)value, source);
            return Read(default(global::System.Collections.Generic.KeyValuePair<int, bool>), source);
        }
        protected override int GetKeyImpl(global::System.Type type)
        {
            // Returns -1 for any type that is not listed.
            return global::System.Array.IndexOf(knownTypes, type);
        }
        protected override void Serialize(int key, object value, global::ProtoBuf.ProtoWriter dest)
        {
            // A key that is not 0 or 1 writes nothing. Deserialize returns null for such a key.
            switch (key)
            {
                case 0:
                    Write((global::ItemCollectionData)value, dest);
                    break;
                case 1:
                    Write((global::System.Collections.Generic.KeyValuePair<int, bool>)value, dest);
                    break;
            }
        }
        protected override object Deserialize(int key, object value, global::ProtoBuf.ProtoReader source)
        {
            switch (key)
            {
                case 0:
                    return Read((global::ItemCollectionData)value, source);
                case 1:
                    return ReadKeyValuePair(value, source);
                default:
                    return null;
            }
        }
    }
}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006
