using System;
using System.Security.Cryptography;
using System.Text;

namespace SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil
{
    /// <summary>
    /// Encryption of stored values such as payroll amounts. SEN encrypts with AES under a key
    /// derived from the given key text and returns Base64 text; SDE reverses it with the same key.
    /// </summary>
    public class SQLUtil
    {
        public static string SEN(string value, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string SDE(string value, string key)
        {
            byte[] data = Convert.FromBase64String(value);
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv));
            }
        }
    }
}
