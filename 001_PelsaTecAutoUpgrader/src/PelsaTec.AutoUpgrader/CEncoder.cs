/*
 * Reversibly scrambles configuration passwords: Encode XORs the text's UTF-8 bytes with a
 * repeating key and then Base64-encodes them, and Decode undoes the same two steps in reverse
 * order. Null or empty input gives "" in both directions, and a Decode argument that is not Base64
 * throws FormatException.
 */
using System;
using System.Text;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 配置文件中密码的加密/解密（可逆）
    /// </summary>
    public class CEncoder
    {
        private static readonly byte[] key = Encoding.UTF8.GetBytes("PelsaTec.AutoUpgrader");

        public static string Encode(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
        }

        public static string Decode(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text)));
        }

        /// <summary>
        /// XOR is done in place on the array it is given. The key repeats by index modulo its
        /// length, so running Xor a second time with the same key restores the input.
        /// </summary>
        private static byte[] Xor(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] ^= key[i % key.Length];
            return data;
        }
    }
}
