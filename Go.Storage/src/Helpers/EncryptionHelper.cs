/*
 * Encrypts and decrypts strings with a password-derived AES key, producing Base64 text. Both
 * public methods reject an empty key or content, and they log and return null on any failure
 * instead of throwing. The private overloads derive the key and IV the same way, so only text
 * encrypted with the same password decrypts.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using log4net;

namespace Go.Storage.Helpers
{
    public class EncryptionHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EncryptionHelper));
        /// <summary>
        /// The same salt is used for every call in both directions; changing it makes all earlier
        /// encrypted text undecryptable.
        /// </summary>
        private const string Salt = "SALT_PLACEHOLDER";

        public static string Decrypt(string key, string content)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    throw new ArgumentException($"Key '{key}' is invalid!");
                }

                if (string.IsNullOrEmpty(content))
                {
                    throw new ArgumentException($"Content '{content}' is invalid!");
                }

                // Base64 uses '+', so a space is read as a '+' that has become a space, letting
                // such text still decode.
                content = content.Replace(" ", "+");

                var bytes = Convert.FromBase64String(content);
                // A wrong key usually fails on padding inside the stream, which ends in the catch
                // below and yields null.
                return Decrypt(key, bytes);
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
                return null;
            }
        }

        private static string Decrypt(string key, byte[] bytes)
        {
            using var aes = Rijndael.Create();

            // Key and IV are drawn one after the other from the same PBKDF2 stream: the first 32
            // bytes become the key and the next 16 the IV. Encrypt draws them in the same order,
            // which is what makes the pair match.
            var pdb = new Rfc2898DeriveBytes(key, Encoding.Unicode.GetBytes(Salt));
            aes.Key = pdb.GetBytes(32);
            aes.IV = pdb.GetBytes(16);

            using var ms = new MemoryStream();
            using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
            {
                cs.Write(bytes, 0, bytes.Length);
                // Closing flushes the final padded block into the memory stream, so ToArray must
                // come after this block.
                cs.Close();
            }

            // Encoding.Unicode (UTF-16) matches what Encrypt used to turn the text into bytes.
            return Encoding.Unicode.GetString(ms.ToArray());
        }

        public static string Encrypt(string key, string content)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    throw new ArgumentException($"Key '{key}' is invalid!");
                }

                if (string.IsNullOrEmpty(content))
                {
                    throw new ArgumentException($"Content '{content}' is invalid!");
                }

                var bytes = Encoding.Unicode.GetBytes(content);
                return Encrypt(key, bytes);
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
                return null;
            }
        }

        private static string Encrypt(string key, byte[] bytes)
        {
            using var aes = Rijndael.Create();

            var pdb = new Rfc2898DeriveBytes(key, Encoding.Unicode.GetBytes(Salt));
            aes.Key = pdb.GetBytes(32);
            aes.IV = pdb.GetBytes(16);

            using var ms = new MemoryStream();
            using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cs.Write(bytes, 0, bytes.Length);
                cs.Close();
            }

            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
