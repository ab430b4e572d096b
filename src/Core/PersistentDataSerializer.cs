using System;
using System.Collections.Generic;
using System.Reflection;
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
            SerializationBinder = new SaveTypesBinder(),
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            Formatting = Formatting.None
        };

        public static string Serialize(PersistentData data)
        {
            return JsonConvert.SerializeObject(data, data.GetType(), Settings);
        }

        public static T Deserialize<T>(string text) where T : PersistentData
        {
            return JsonConvert.DeserializeObject<T>(text, Settings);
        }

        /// <summary>
        /// A save file names the types to create, so only the game's own types, the engine's and the
        /// base library's are accepted, generic arguments included.
        /// </summary>
        private sealed class SaveTypesBinder : DefaultSerializationBinder
        {
            private static readonly Assembly[] AllowedAssemblies =
            {
                typeof(PersistentData).Assembly,
                typeof(UnityEngine.Object).Assembly,
                typeof(object).Assembly,
                typeof(HashSet<>).Assembly,
                typeof(Queue<>).Assembly,
                typeof(SortedDictionary<,>).Assembly
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = base.BindToType(assemblyName, typeName);
                if (!IsAllowed(type))
                {
                    throw new JsonSerializationException("Type " + type.FullName + " is not allowed in a save file.");
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (Array.IndexOf(AllowedAssemblies, type.Assembly) < 0)
                {
                    return false;
                }
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }
}
