/*
 * Turns a string into a self-checking Base64 token under a password, and turns the token back into
 * the string. Encrypt derives an AES-256 key from the password and a fresh random salt using
 * PBKDF2. It encrypts the text with a fresh random IV, then appends an HMAC-SHA256, made with that
 * same key, over the salt, IV and ciphertext. Decrypt splits the token at fixed offsets and
 * re-derives the key from the stored salt. It checks the HMAC before decrypting anything. Both
 * sides must agree on the salt size, IV size, iteration count and byte layout.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CommonAPI
{
    public class CryptoService
    {
        private const int KeySize = 32; // AES-256
        private const int IvSize = 16;
        private const int SaltSize = 16;
        /// <summary>
        /// Changing any of these four constants changes how keys are derived or where Decrypt
        /// slices the token, so tokens written before the change can no longer be read.
        /// </summary>
        private const int Iterations = 1000;

        public static string Encrypt(string plainText, string password)
        {
            // Salt and IV are random on every call, so the same text and password give a different
            // token each time.
            byte[] salt = GenerateRandomBytes(SaltSize);
            byte[] iv = GenerateRandomBytes(IvSize);

            using var deriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
            byte[] key = deriveBytes.GetBytes(KeySize);

            byte[] cipherText;
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;

                using var ms = new MemoryStream();
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (var sw = new StreamWriter(cs))
                {
                    sw.Write(plainText);
                }
                // The memory stream is read only after the writer and crypto stream blocks have
                // closed, because closing is what writes the final padded AES block.
                cipherText = ms.ToArray();
            }

            // Combine salt + iv + ciphertext
            byte[] combined = Combine(salt, iv, cipherText);

            // Compute HMAC for integrity
            using var hmac = new HMACSHA256(key);
            byte[] hashData = hmac.ComputeHash(combined);

            // Final = combined + hash
            byte[] finalData = Combine(combined, hashData);

            // Before Base64 the token holds a 16-byte salt, a 16-byte IV, ciphertext in whole
            // 16-byte blocks and a 32-byte HMAC. For example, 5 bytes of text pad to one block,
            // giving 16+16+16+32 = 80 bytes.
            return Convert.ToBase64String(finalData);
        }

        public static string Decrypt(string encryptedText, string password)
        {
            byte[] fullData = Convert.FromBase64String(encryptedText);

            byte[] salt = SubArray(fullData, 0, SaltSize);
            byte[] iv = SubArray(fullData, SaltSize, IvSize);
            // KeySize serves as the hash length here because an HMAC-SHA256 output is also 32
            // bytes.
            byte[] hash = SubArray(fullData, fullData.Length - KeySize, KeySize); // HMAC-SHA256 = 32 bytes
            // The payload starts at offset 32, the combined size of salt and IV, and stops before
            // the trailing 32-byte hash; for an 80-byte token that is bytes 32 to 47. A token
            // under 64 decoded bytes makes these slices throw.
            byte[] payload = SubArray(fullData, SaltSize + IvSize, fullData.Length - SaltSize - IvSize - KeySize);

            using var deriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
            byte[] key = deriveBytes.GetBytes(KeySize);

            // Verify integrity
            byte[] checkData = Combine(salt, iv, payload);
            using var hmac = new HMACSHA256(key);
            byte[] computedHash = hmac.ComputeHash(checkData);

            // The check runs before decryption, so a wrong password or an altered token raises a
            // CryptographicException instead of producing garbage text or a padding error.
            if (!AreEqual(hash, computedHash))
            {
                throw new CryptographicException("Tampered data or wrong password.");
            }

            // Decrypt
            using var aes = Aes.Create();
            aes.Key = key;
            aes.IV = iv;

            using var ms = new MemoryStream(payload);
            using var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read);
            using var sr = new StreamReader(cs);

            return sr.ReadToEnd();
        }

        // Helpers
        private static byte[] GenerateRandomBytes(int length)
        {
            byte[] data = new byte[length];
            using var rng = RandomNumberGenerator.Create();
            rng.GetBytes(data);
            return data;
        }

        /// <summary>
        /// Concatenates the arrays in argument order; Encrypt and Decrypt rely on that order for
        /// the salt, IV, ciphertext and hash layout.
        /// </summary>
        private static byte[] Combine(params byte[][] arrays)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    foreach (var arr in arrays)
                    {
                        ms.Write(arr, 0, arr.Length);
                    }
                    return ms.ToArray();
                }
            }
            catch
            {
                return new byte[0];
            }
        }

        private static byte[] SubArray(byte[] data, int index, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// Visits every byte even after a mismatch by OR-ing the XOR differences together, so the
        /// time taken does not depend on where the arrays first differ.
        /// </summary>
        private static bool AreEqual(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            int diff = 0;
            for (int i = 0; i < a.Length; i++)
            {
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
    }
}
