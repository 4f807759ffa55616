using System;
using System.Security.Cryptography;
using System.Text;

namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Protection of the credentials the COB sends to the NSC: user names travel encrypted
    /// (character for character, so a padded name keeps its length), passwords as their SHA-256
    /// hash, which is encrypted with the session key when the NSC has handed one out.
    /// </summary>
    public static class CredentialsEncryptionUtility
    {
        #region CONSTANTS
        /// <summary>
        /// Bytes of a password field: a SHA-256 hash, plain or encrypted with the session key.
        /// </summary>
        public const int PASSWORD_LENGTH_IN_BYTES = 32;

        /// <summary>
        /// Key of the user name encryption; each character of a name is combined with one of its characters.
        /// </summary>
        private const string NAME_KEY = "NscLinkCobUserKey";
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Encrypts a string; the result has as many characters as the input.
        /// </summary>
        /// <param name="plainText">String to encrypt.</param>
        /// <returns>The encrypted string.</returns>
        public static string Encrypt(string plainText)
        {
            return ApplyNameKey(plainText);
        }

        /// <summary>
        /// Decrypts a string made by <see cref="Encrypt"/>.
        /// </summary>
        /// <param name="cipherText">String to decrypt.</param>
        /// <returns>The plain string.</returns>
        public static string Decrypt(string cipherText)
        {
            return ApplyNameKey(cipherText);
        }

        /// <summary>
        /// SHA-256 hash of a password (UTF-16 bytes of the password).
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>The 32 bytes of the hash.</returns>
        public static byte[] createHash(string password)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(Encoding.Unicode.GetBytes(password ?? string.Empty));
            }
        }

        /// <summary>
        /// Encrypts a password hash with the session key: AES-256 with the SHA-256 of the key as AES key,
        /// over the 32 bytes of the hash (two whole blocks, no padding).
        /// </summary>
        /// <param name="hash">Password hash.</param>
        /// <param name="key">Session key.</param>
        /// <returns>The encrypted hash, as long as the hash.</returns>
        public static byte[] EncryptHash(byte[] hash, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = createHash(key);
                return aes.EncryptEcb(hash, PaddingMode.None);
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Combines each character with the key character at its position (exclusive OR); applying it twice gives the input back.
        /// </summary>
        private static string ApplyNameKey(string text)
        {
            if (text == null)
            {
                return null;
            }
            char[] result = new char[text.Length];
            for (int index = 0; index < text.Length; index++)
            {
                result[index] = (char)(text[index] ^ NAME_KEY[index % NAME_KEY.Length]);
            }
            return new string(result);
        }
        #endregion
    }
}
