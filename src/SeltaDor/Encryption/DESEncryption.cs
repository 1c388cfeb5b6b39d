/*
 * Encrypts text with DES under an 8-byte key that PBKDF2 derives from the password, salted with a
 * random IV. The result is Base64 of the 8-byte IV followed by the ciphertext. TryDecrypt reverses
 * this: it reads the IV from the head of the data, re-derives the key and decodes the remaining
 * bytes as UTF-8. Because each Encrypt call uses a fresh IV, the same input produces different
 * output on every call. Any decryption failure yields false and an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SeltaDor.Encryption
{
    public class DESEncryption : IEncryption
    {
        /// <summary>
        /// Encrypt and TryDecrypt must use the same value, or data stored earlier can no longer be
        /// decrypted.
        /// </summary>
        private const int Iterations = 1000;

        public DESEncryption()
        {
            
        }

        /// <summary>
        /// Encrypts the plain text with the password.
        /// </summary>
        /// <param name="plainText">The plain text.</param>
        /// <param name="password">The password.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <returns></returns>
        public string Encrypt(string plainText, string password)
        {
            // Check arguments.
            if (plainText == null)
                throw new ArgumentNullException("plainText");

            // An empty password also throws ArgumentNullException here.
            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");


            var des = new DESCryptoServiceProvider();
            // The random 8-byte IV also serves as the PBKDF2 salt.
            des.GenerateIV();

            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, des.IV, Iterations);
            // 8 bytes is the DES key length.
            var hashedPassword = rfc2898DeriveBytes.GetBytes(8);


            // Create the streams used for encryption.
            using (MemoryStream cipherStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(cipherStream, des.CreateEncryptor(hashedPassword, des.IV), CryptoStreamMode.Write))
                {                    
                    //Write IV bytes on the head of Encrypted buffer
                    cipherStream.Write(des.IV, 0, des.IV.Length);

                    //Start encrypt and fill Encrypted buffer
                    var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // This pads and emits the last block before ToArray. For example, 5 plaintext
                    // bytes become 8 cipher bytes, giving 16 bytes in total and 24 Base64
                    // characters.
                    cryptoStream.FlushFinalBlock();

                    return Convert.ToBase64String(cipherStream.ToArray());
                }
            }
        }

        public bool TryDecrypt(string cipherText, string password, out string plainText)
        {
            // Empty input returns false without throwing.
            if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
            {
                plainText = string.Empty;
                return false;
            }

            try
            {
                // Invalid Base64 throws FormatException, which the catch below handles.
                var ciperBuffer = Convert.FromBase64String(cipherText);
                using (var ms = new MemoryStream(ciperBuffer))
                {
                    var des = new DESCryptoServiceProvider();

                    //Read IV bytes of IV length (8 bytes)
                    byte[] iv = new byte[8];
                    // This matches Encrypt's layout and leaves the stream positioned at the
                    // ciphertext.
                    ms.Read(iv, 0, iv.Length);

                    var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, iv, Iterations);
                    // The same password and salt reproduce the key. A wrong password usually fails
                    // the padding check and lands in the catch block.
                    var hashedPassword = rfc2898DeriveBytes.GetBytes(8);

                    using (var outStreamDecrypted = new CryptoStream(ms, des.CreateDecryptor(hashedPassword, iv), CryptoStreamMode.Read))
                    {
                        //Start decrypt the rest part of cipherText
                        using (var sr = new StreamReader(outStreamDecrypted))
                        {
                            // StreamReader reads UTF-8 by default, which matches the encoding used
                            // in Encrypt.
                            plainText = sr.ReadToEnd();
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // plainText is assigned on every path, as an out parameter requires.
                plainText = string.Empty;
                return false;
            }
        }
    }
}
