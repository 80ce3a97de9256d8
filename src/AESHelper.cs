/*
 * Encrypts and decrypts UTF-8 text with Rijndael in ECB mode and PKCS7 padding, carrying the
 * ciphertext as Base64. The one-argument overloads use the class's default key, while ApiService
 * passes its daily key instead. Decrypt only reverses Encrypt when both are given the same key
 * string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace eShop.ItemDB.ExportTool
{
    public class AESHelper
    {
        /// <summary>
        /// 默认秘钥
        /// </summary>
        private const string PublicKey = "1234567912345679";

        private const string Iv = "1234567812345678";

        public static string Encrypt(string str)
        {
            return Encrypt(str, PublicKey);
        }

        public static string Decrypt(string str)
        {
            return Decrypt(str, PublicKey);
        }

        /// <summary>
        /// The key string's UTF-8 bytes become the key, so it must encode to a valid AES key length
        /// such as 16 bytes. PKCS7 pads to whole 16-byte blocks: a 5-byte input gives 16 bytes and
        /// 24 Base64 characters, while a 16-byte input gets a full pad block, giving 32 bytes and
        /// 44 characters.
        /// </summary>
        public static string Encrypt(string str, string key)
        {
            var keyArray = Encoding.UTF8.GetBytes(key);
            var toEncryptArray = Encoding.UTF8.GetBytes(str);
            var rDel = new RijndaelManaged
            {
                Key = keyArray,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(Iv)
            };
            var cTransform = rDel.CreateEncryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string str, string key)
        {
            var keyArray = Encoding.UTF8.GetBytes(key);
            var toEncryptArray = Convert.FromBase64String(str);
            var rDel = new RijndaelManaged
            {
                Key = keyArray,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(Iv)
            };
            var cTransform = rDel.CreateDecryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }
    }
}
