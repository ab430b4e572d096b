/*
 * Generic level parameter that pairs an integer value with a struct-typed Type, which
 * Newtonsoft.Json writes as a string name through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Core.Data.Levels
{
    [SerializeField]
    public struct LevelParam<T> where T : struct
    {
        public int Parameter;

        [JsonConverter(typeof(StringEnumConverter))]
        public T Type;
        private string _type;
    }
}
