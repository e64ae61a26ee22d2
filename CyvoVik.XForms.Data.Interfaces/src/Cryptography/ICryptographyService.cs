namespace CyvoVik.XForms.Data.Interfaces.Cryptography
{
    /// <summary>
    /// Represents a service to perform cryptographic operations
    /// </summary>
    public interface ICryptographyService
    {
        /// <summary>
        /// Encodes a string in triple-DES using a key.
        /// </summary>
        /// <param name="msg">The string to encode.</param>
        /// <param name="key">The encryption key.</param>
        /// <returns>The encoded string in Base64.</returns>
        string EncodeTripleDES(string msg, string key);

        /// <summary>
        /// Decodes a string encoded with triple-DES using a key into its original bytes.
        /// </summary>
        /// <param name="msg">The string encoded to decode.</param>
        /// <param name="key">The key the string was encoded with.</param>
        /// <returns>The original bytes of the string.</returns>
        byte[] DecodeTripleDES(string msg, string key);

        /// <summary>
        /// Decodes a base64 string to bytes.
        /// </summary>
        /// <param name="msg">The base64 string to be decoded.</param>
        /// <returns>The bytes of the string in Base64.</returns>
        byte[] DecodeBase64(string msg);

        /// <summary>
        /// Encodes bytes into a base64 string.
        /// </summary>
        /// <param name="bytes">The bytes to be encoded into base64</param>
        /// <returns>The string encoded in base64.</returns>
        string EncodeBase64(byte[] bytes);

        /// <summary>
        /// Calculates the SHA256 hash of a set of bytes.
        /// </summary>
        /// <param name="input">The set of bytes.</param>
        /// <returns>The hash in string hexadecimal format.</returns>
        string SHA256Encrypt(byte[] input);

        /// <summary>
        /// Calculates the HMACSHA256 hash of a message and a key.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="key">The key.</param>
        /// <returns>The bytes obtained as a result of computing the hash.</returns>
        byte[] GetHMACSHA256(string msg, byte[] key);

        /// <summary>
         /// Encodes a string into an array of bytes using triple des.
         /// </summary>
         /// <param name="plainText">The text to cipher.</param>
         /// <param name="key">The key to use for the cipher process.</param>
         /// <returns>The original string encoded as an array of bytes.</returns>
        byte[] Encrypt3DES(string plainText, byte[] key);
    }
}
