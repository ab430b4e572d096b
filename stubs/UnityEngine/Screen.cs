// Engine stand-in: Screen (a 1080 x 1920 phone screen) and SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 420f; }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// 32 lowercase hex digits, the same on every run on this machine (an MD5 of its name).
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        // In megabytes.
        public static int graphicsMemorySize
        {
            get { return 1024; }
        }
    }
}
