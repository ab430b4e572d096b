using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Core.Security
{
    /// <summary>
    /// An int that is never held as itself in memory: it is stored XORed with a random key, and
    /// every SetValue picks a new key. Saved as the key and the masked value.
    /// </summary>
    [Serializable]
    public class EncryptedInt : ISerializable
    {
        private static readonly Random KeySource = new Random();

        private int _key;
        private int _maskedValue;

        public EncryptedInt(int value)
        {
            SetValue(value);
        }

        protected EncryptedInt(SerializationInfo info, StreamingContext context)
        {
            _key = info.GetInt32("k");
            _maskedValue = info.GetInt32("v");
        }

        public int value
        {
            get { return _maskedValue ^ _key; }
        }

        public void SetValue(int newValue)
        {
            _key = KeySource.Next(1, int.MaxValue);
            _maskedValue = newValue ^ _key;
        }

        /// <summary>
        /// The plain value as invariant text, the same whatever the key, for save checksums.
        /// </summary>
        public string GetSecurityString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("k", _key);
            info.AddValue("v", _maskedValue);
        }
    }
}
