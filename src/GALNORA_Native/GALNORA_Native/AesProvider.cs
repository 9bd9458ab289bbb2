/*
 * Implements IAesProvider, registered through the assembly Dependency attribute for
 * DependencyService lookup.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using GALNORA.Interfaces;
using GALNORA_Native;
using Xamarin.Forms;

[assembly: Dependency(typeof(AesProvider))]

namespace GALNORA_Native
{
    public class AesProvider : IAesProvider
    {
        /// <summary>
        /// Decrypt Base64(IV + AES-256-CBC/PKCS7(UTF-8 text)) with the SHA-256 of the key
        /// </summary>
        public string Decrypt(string encrypted, string key)
        {
            try
            {
                byte[] encryptedBytes = Convert.FromBase64String(encrypted);
                using (Aes aes = Aes.Create())
                {
                    // Hashing the key with SHA-256 gives 32 bytes, so a key of any length yields
                    // an AES-256 key.
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                    // Bytes 0-15 are the IV and the rest is the ciphertext; input of fewer than 16
                    // bytes throws and is rewrapped below.
                    byte[] decryptedBytes = aes.DecryptCbc(encryptedBytes.AsSpan(16), encryptedBytes.AsSpan(0, 16), PaddingMode.PKCS7);
                    // The throwing decoder rejects invalid UTF-8 instead of replacing it.
                    return new UTF8Encoding(false, true).GetString(decryptedBytes);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Decryption failed. More details: " + e.Message);
            }
        }
    }
}
