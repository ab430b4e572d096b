// Engine stand-in: Hash128, a 128-bit hash written as 32 hex digits.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Hash128 : IComparable<Hash128>, IEquatable<Hash128>
    {
        private ulong m_High;
        private ulong m_Low;

        public Hash128(ulong u64_0, ulong u64_1)
        {
            m_High = u64_0;
            m_Low = u64_1;
        }

        // The all-zero hash (what Parse gives for an empty string) is not valid.
        public bool isValid
        {
            get { return m_High != 0 || m_Low != 0; }
        }

        /// <summary>
        /// Reads up to 32 hex digits, most significant first. As in Unity, a shorter string leaves
        /// the rest zero; a character that is not a hex digit counts as 0.
        /// </summary>
        public static Hash128 Parse(string hashString)
        {
            ulong high = 0;
            ulong low = 0;
            for (int i = 0; i < 32; i++)
            {
                ulong digit = 0;
                if (hashString != null && i < hashString.Length)
                {
                    digit = (ulong)HexValue(hashString[i]);
                }

                if (i < 16)
                {
                    high = (high << 4) | digit;
                }
                else
                {
                    low = (low << 4) | digit;
                }
            }

            return new Hash128(high, low);
        }

        /// <summary>
        /// The MD5 of the string's UTF-8 bytes.
        /// </summary>
        public static Hash128 Compute(string data)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(data ?? string.Empty));
            ulong high = 0;
            ulong low = 0;
            for (int i = 0; i < 8; i++)
            {
                high = (high << 8) | hash[i];
                low = (low << 8) | hash[i + 8];
            }

            return new Hash128(high, low);
        }

        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }

            if (c >= 'a' && c <= 'f')
            {
                return c - 'a' + 10;
            }

            if (c >= 'A' && c <= 'F')
            {
                return c - 'A' + 10;
            }

            return 0;
        }

        public override string ToString()
        {
            return m_High.ToString("x16") + m_Low.ToString("x16");
        }

        public static bool operator ==(Hash128 hash1, Hash128 hash2)
        {
            return hash1.m_High == hash2.m_High && hash1.m_Low == hash2.m_Low;
        }

        public static bool operator !=(Hash128 hash1, Hash128 hash2)
        {
            return !(hash1 == hash2);
        }

        public bool Equals(Hash128 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && this == (Hash128)obj;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(m_High, m_Low);
        }

        public int CompareTo(Hash128 other)
        {
            int c = m_High.CompareTo(other.m_High);
            return c != 0 ? c : m_Low.CompareTo(other.m_Low);
        }
    }
}
