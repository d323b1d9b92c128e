using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quaretix.InShop.BusinessLayer.Encryption
{
    /// <summary>
    /// Encryption of protected values in exchanged data with the exchange key: AES-256 (CBC) with
    /// the exchange key (its SHA-256 when it is no AES key size) and a random IV written before the cipher text; the
    /// result is Base64.
    /// </summary>
    public static class AesEncryption
    {
        public static string Encrypt(string plainText, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, byte[] key)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(all, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream ms = new MemoryStream(all, iv.Length, all.Length - iv.Length))
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader sr = new StreamReader(cs, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        private static byte[] DeriveKey(byte[] key)
        {
            if (key.Length == 16 || key.Length == 24 || key.Length == 32) return key;
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(key);
            }
        }
    }
}
