/*
 * Decrypts hex text with DES in CBC mode, using the same ASCII bytes as both key and IV, and reads
 * the plain bytes as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonLibrary.DEncrypt
{
    /// <summary>
    /// DES(CBC，IV 同密钥)：密文为十六进制字符串，明文为 UTF-8
    /// </summary>
    public class DESEncrypt
    {
        private const string Key = "BriroMex";

        public static string Decrypt(string text)
        {
            // Two hex digits make one byte, and an odd trailing digit is ignored; for example,
            // "0A1" gives one byte, 0x0A.
            byte[] input = new byte[text.Length / 2];
            for (int i = 0; i < input.Length; i++)
            {
                input[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            }
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                des.Key = des.IV = Encoding.ASCII.GetBytes(Key);
                byte[] output = des.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
                return Encoding.UTF8.GetString(output);
            }
        }
    }
}
