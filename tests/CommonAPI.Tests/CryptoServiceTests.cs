/*
 * CryptoService: a token decrypts back to its text under the same password, and a wrong password
 * or an altered token is refused before any decryption.
 */
using System;
using System.Security.Cryptography;
using Xunit;

namespace CommonAPI.Tests
{
    public class CryptoServiceTests
    {
        [Fact]
        public void DecryptGivesBackTheEncryptedText()
        {
            string token = CryptoService.Encrypt("client-secret", "pw");

            Assert.Equal("client-secret", CryptoService.Decrypt(token, "pw"));
            Assert.NotEqual(token, CryptoService.Encrypt("client-secret", "pw"));
        }

        [Fact]
        public void WrongPasswordOrAlteredTokenIsRefused()
        {
            string token = CryptoService.Encrypt("client-secret", "pw");
            byte[] data = Convert.FromBase64String(token);
            data[40] ^= 1;

            Assert.Throws<CryptographicException>(() => CryptoService.Decrypt(token, "other"));
            Assert.Throws<CryptographicException>(() => CryptoService.Decrypt(Convert.ToBase64String(data), "pw"));
        }
    }
}
