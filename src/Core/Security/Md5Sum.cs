using System.Security.Cryptography;
using System.Text;

namespace Core.Security
{
    public static class Md5Sum
    {
        /// <summary>
        /// The MD5 of the text's UTF-8 bytes as 32 lowercase hex digits. Null counts as empty.
        /// </summary>
        public static string Get(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(bytes);
            }

            var result = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                result.Append(b.ToString("x2"));
            }
            return result.ToString();
        }
    }
}
