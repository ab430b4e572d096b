using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Core
{
    /// <summary>
    /// The save format of PersistentData, shared by SetDirty and ObjectFileReader: JSON through
    /// each class's ISerializable members. Values kept as object in a SerializationInfo (lists,
    /// nested ISerializable objects such as EncryptedInt) carry their type name, so they come back
    /// as the same types. [Serializable] classes without ISerializable keep all their fields, and
    /// [DataContract] classes their [DataMember]s.
    /// </summary>
    internal static class PersistentDataSerializer
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
        };

        public static string Serialize(PersistentData data)
        {
            return JsonConvert.SerializeObject(data, data.GetType(), Settings);
        }

        public static T Deserialize<T>(string text) where T : PersistentData
        {
            return JsonConvert.DeserializeObject<T>(text, Settings);
        }
    }
}
