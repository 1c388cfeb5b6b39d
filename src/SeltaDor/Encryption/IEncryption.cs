namespace SeltaDor.Encryption
{
    public interface IEncryption
    {
        /// <summary>
        /// Encrypts the plain text with the password.
        /// </summary>
        string Encrypt(string plainText, string password);

        /// <summary>
        /// Decrypts the cipher text with the password; false when it cannot be decrypted.
        /// </summary>
        bool TryDecrypt(string cipherText, string password, out string plainText);
    }
}
