using System;
using System.Security.Cryptography;
using System.Text;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    public class Cryptography
    {
        /// <summary>
        /// The SHA-256 hash of the UTF-8 text, as lower-case hexadecimal.
        /// </summary>
        public string Hash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
