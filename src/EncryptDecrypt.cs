using System;
using System.Security.Cryptography;
using System.Text;

namespace FIUReporting
{
    /// <summary>
    /// Decrypts the registration key text.
    /// </summary>
    public static class EncryptDecrypt
    {
        /// <summary>
        /// The key text is Base64 of TripleDES (ECB, PKCS7) cipher bytes; the cipher key is the MD5
        /// hash of the pass phrase. Text that is not Base64 or does not decrypt throws.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            using (TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider())
            {
                tripleDes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
                tripleDes.Mode = CipherMode.ECB;
                tripleDes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = tripleDes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
                }
            }
        }
    }
}
