using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SeltaDor.Encryption
{
    /// <summary>
    /// Wraps PlayerPrefs. Key names are stored as MD5 hex, and every value is stored as encrypted
    /// text.
    /// </summary>
    public static class SecurePlayerPrefs
    {
        /// <summary>
        /// Default password for every accessor. Reading with a different password than the one used
        /// for writing falls back to the default value whenever decryption fails.
        /// </summary>
        public const string SHARED_KEY = "<SHARED_KEY>";

        /// <summary>
        /// Sets the int.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        public static void SetInt(string key, int value, string password = SHARED_KEY)
        {
            // Numbers are stored as their ToString text and parsed back on read. For example,
            // SetInt("coins", 5) stores an encrypted "5", which GetInt and GetFloat both read back
            // as 5.
            SetString(key, value.ToString(), password);
        }

        /// <summary>
        /// Sets the float.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        public static void SetFloat(string key, float value, string password = SHARED_KEY)
        {
            SetString(key, value.ToString(), password);
        }

        /// <summary>
        /// Sets the long.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        public static void SetLong(string key, long value, string password = SHARED_KEY)
        {
            SetString(key, value.ToString(), password);
        }

        /// <summary>
        /// Sets the double.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        public static void SetDouble(string key, double value, string password = SHARED_KEY)
        {
            SetString(key, value.ToString(), password);
        }

        /// <summary>
        /// Sets the string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        public static void SetString(string key, string value, string password = SHARED_KEY)
        {
            DESEncryption des = new DESEncryption();
            string secureKey = GenerateMD5(key);
            // Throws ArgumentNullException for a null value or an empty password. Because the IV
            // is random, writing the same value twice stores different text.
            string cipherText = des.Encrypt(value, password);
            PlayerPrefs.SetString(secureKey, cipherText);
        }

        /// <summary>
        /// Gets the int.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static int GetInt(string key, int defaultValue = 0, string password = SHARED_KEY)
        {
            // The default passes through as text. A stored value that doesn't parse as int also
            // returns defaultValue.
            string value = GetString(key, defaultValue.ToString(), password);
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Gets the float.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static float GetFloat(string key, float defaultValue = 0, string password = SHARED_KEY)
        {
            string value = GetString(key, defaultValue.ToString(), password);
            float result;
            return float.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Gets the long.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static long GetLong(string key, long defaultValue = 0, string password = SHARED_KEY)
        {
            string value = GetString(key, defaultValue.ToString(), password);
            long result;
            return long.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Gets the double.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static double GetDouble(string key, double defaultValue = 0, string password = SHARED_KEY)
        {
            string value = GetString(key, defaultValue.ToString(), password);
            double result;
            return double.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static string GetString(string key, string defaultValue = "", string password = SHARED_KEY)
        {
            string secureKey = GenerateMD5(key);
            // A missing key and a failed decryption both fall back to defaultValue.
            if (PlayerPrefs.HasKey(secureKey))
            {

                DESEncryption des = new DESEncryption();
                string cipherText = PlayerPrefs.GetString(secureKey);
                string plainText;
                if (des.TryDecrypt(cipherText, password, out plainText))
                    return plainText;
            }
            return defaultValue;
        }

        /// <summary>
        /// Deletes the key.
        /// </summary>
        /// <param name="key">The key.</param>
        public static void DeleteKey(string key)
        {
            string secureKey = GenerateMD5(key);
            // Deleting an absent key does nothing.
            if (PlayerPrefs.HasKey(secureKey))
            {
                PlayerPrefs.DeleteKey(secureKey);
            }
        }

        /// <summary>
        /// Determines whether the specified key has key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static bool HasKey(string key)
        {
            string secureKey = GenerateMD5(key);
            // True only means an entry exists. It does not mean that entry will decrypt with a
            // given password.
            return PlayerPrefs.HasKey(secureKey);
        }

        /// <summary>
        /// Generates the md5.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        private static string GenerateMD5(string text)
        {
            // The same text always maps to the same 32-character uppercase hex name, which lets
            // lookups find entries. Entries written with plain PlayerPrefs under the raw key are
            // never found here.
            var md5 = MD5.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] hash = md5.ComputeHash(bytes);
            var sb = new StringBuilder();
            foreach (byte item in hash)
            {
                sb.Append(item.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
