/*
 * Provides Triple DES encryption plus Base64, SHA-256 and HMAC-SHA256 helpers. EncodeTripleDES and
 * DecodeTripleDES form a pair: both hash the key string with SHA-1 into a 24-byte key, use ECB
 * with zero padding, and pass ciphertext as Base64 through EncodeBase64 and DecodeBase64.
 * Encrypt3DES instead takes raw key bytes and uses CBC mode, so its output does not match that
 * pair.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using CyvoVik.XForms.Data.Interfaces.Cryptography;
using System.IO;
using System.Linq;

namespace CyvoVik.XForms.Droid.Cryptography
{
    public class CryptographyService : ICryptographyService
    {
        public string EncodeTripleDES(string msg, string key)
        {
            var l_SHA1 = SHA1.Create();
            var l_TripleDES = TripleDES.Create();
            byte[] l_InputBuffer = Encoding.UTF8.GetBytes(msg);
            byte[] l_HashKey = l_SHA1.ComputeHash(Encoding.UTF8.GetBytes(key));
            // The 20-byte SHA-1 digest fills bytes 0 to 19 and the last 4 bytes are zero, which
            // gives the 24 bytes a 192-bit Triple DES key needs.
            byte[] l_Key = new byte[24];
            Array.Copy(l_HashKey, l_Key, Math.Min(l_HashKey.Length, 24));
            Array.Clear(l_Key, l_HashKey.Length, 4);
            l_TripleDES.Key = l_Key;
            l_TripleDES.Mode = CipherMode.ECB;
            // Zero padding extends the input to a multiple of 8 bytes: a 5-byte message encrypts
            // to 8 bytes, which EncodeBase64 turns into 12 characters.
            l_TripleDES.Padding = PaddingMode.Zeros;
            ICryptoTransform l_Transform = l_TripleDES.CreateEncryptor();
            byte[] l_ResultBuffer = l_Transform.TransformFinalBlock(l_InputBuffer, 0, l_InputBuffer.Length);
            return EncodeBase64(l_ResultBuffer);
        }

        /// <summary>
        /// Reverses EncodeTripleDES with the same key derivation and settings; msg must be valid
        /// Base64, or Convert.FromBase64String throws FormatException.
        /// </summary>
        public byte[] DecodeTripleDES(string msg, string key)
        {
            var l_SHA1 = SHA1.Create();
            var l_InputBuffer = DecodeBase64(msg);
            var l_HashKey = l_SHA1.ComputeHash(Encoding.UTF8.GetBytes(key));
            var l_Key = new byte[24];
            Array.Copy(l_HashKey, l_Key, Math.Min(l_HashKey.Length, 24));
            Array.Clear(l_Key, l_HashKey.Length, 24 - Math.Min(l_HashKey.Length, 24));
            var l_TripleDES = TripleDES.Create();
            l_TripleDES.KeySize = 192;
            l_TripleDES.BlockSize = 64;
            l_TripleDES.Key = l_Key;
            l_TripleDES.Mode = CipherMode.ECB;
            l_TripleDES.Padding = PaddingMode.Zeros;
            var l_Transform = l_TripleDES.CreateDecryptor();
            var l_ResultBuffer = l_Transform.TransformFinalBlock(l_InputBuffer, 0, l_InputBuffer.Length);
            // Removes the padding by keeping only the bytes before the first zero byte, so
            // plaintext that contains a zero byte comes back cut at that point.
            return l_ResultBuffer.TakeWhile(x=> x>0).ToArray();
        }

        public byte[] DecodeBase64(string msg)
        {
                return Convert.FromBase64String(msg);
        }

        public string EncodeBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Returns the SHA-256 digest as 64 lowercase hex characters, two per byte; a digest byte
        /// of 10 becomes "0a".
        /// </summary>
        public string SHA256Encrypt(byte[] input)
        {
            //Use input bytes to calculate SHA-256 hash
            SHA256 sha256 = SHA256.Create();
            byte[] hashBytes = sha256.ComputeHash(input);

            //Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of msg with the given key. A CryptographicException is rethrown
        /// as a new exception that carries only the original message, so the original stack trace
        /// is lost.
        /// </summary>
        public byte[] GetHMACSHA256(string msg, byte[] key)
        {
            try
            {

                var msgBytes = Encoding.UTF8.GetBytes(msg);

                using (HMACSHA256 hmacSha = new HMACSHA256(key))
                {
                    return hmacSha.ComputeHash(msgBytes, 0, msgBytes.Length);
                }
            }
            catch (CryptographicException e)
            {            
                throw new CryptographicException(e.Message);
            }
        }

        /// <summary>
        /// Encrypts with caller-supplied key bytes, which the Key setter must accept as a Triple
        /// DES key. Null or empty plain text throws FormatException before any work is done.
        /// </summary>
        public byte[] Encrypt3DES(string plainText, byte[] key)
        {
            // Check arguments.
            if ((plainText == null) || (plainText.Length <= 0))
            {
                throw new FormatException();
            }

            byte[] encrypted;

            // Convert the plainText string into a byte array.
            byte[] toEncrypt = Encoding.UTF8.GetBytes(plainText);

            // Create a new TripleDESCryptoServiceProvider object.
            TripleDESCryptoServiceProvider tdsp = new TripleDESCryptoServiceProvider();
            try
            {

            // The IV is a new zero-filled array, so the same plain text and key always give the
            // same ciphertext, and decryption must also use a zero IV.
            byte[] iv = new byte[8];

            tdsp.BlockSize = 64;
            tdsp.KeySize = 192;
            tdsp.Mode = CipherMode.CBC;
            // Zero padding works as in EncodeTripleDES: 10 input bytes become 16 output bytes.
            tdsp.Padding = PaddingMode.Zeros;
            tdsp.IV = iv;
            tdsp.Key = key;


            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = tdsp.CreateEncryptor();
            encrypted = encryptor.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length);

            tdsp.Clear();

            }
            catch (CryptographicException e)
            {
                throw new CryptographicException(e.Message);
            }

            // Return the encrypted buffer.
            return encrypted;
        }


    }
}
