// Stand-in for the maker's Utilities library, which can't be had: the decryption that
// UpgradePackager.VerifyContents calls. The maker's key can't be had either, so the stand-in holds
// a key of its own, drawn anew in each process; nothing in the project encrypts under it.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    public static class HexEncoder
    {
        private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);
        private static readonly byte[] Iv = RandomNumberGenerator.GetBytes(16);

        /// <summary>
        /// Hex text, two digits a byte, decrypted with AES (zero padding) to UTF-8 text. The NUL
        /// padding is left for the caller to trim.
        /// </summary>
        public static string DecryptAndDecode(string hex)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(hex), Iv, PaddingMode.Zeros));
            }
        }
    }
}
