/*
 * Round-trips mixed Korean and ASCII text through the library's encrypt and decrypt. It checks the
 * prefix that marks public or private mode and that the plain word does not appear in the cipher.
 * It also checks that a five-character key, or a different 16-character key, raises a
 * CryptographicException.
 */
using System.Security.Cryptography;
using DORLERIO.eForm;
using Xunit;

namespace EnterpriseApplications.Tests
{
    public class CryptoTests
    {
        const string Text = "환자 동의서 consent 123";

        [Theory]
        [InlineData("", false, "")]
        [InlineData("0123456789abcdef", false, "CPPUBLIC_")]
        [InlineData("0123456789abcdef", true, "CPPRIVATE_")]
        public void EncryptThenDecryptGivesTheTextBack(string key, bool isPrivate, string prefix)
        {
            string cipher = DORLERIOCrypto.DorlerioEncrypt(Text, key, isPrivate);

            Assert.StartsWith(prefix, cipher);
            Assert.DoesNotContain("consent", cipher);
            Assert.Equal(Text, DORLERIOCrypto.DorlerioDecrypt(cipher, key));
        }

        [Fact]
        public void KeyOfWrongLengthIsRefused()
        {
            Assert.ThrowsAny<CryptographicException>(() => DORLERIOCrypto.DorlerioEncrypt(Text, "short", false));
        }

        [Fact]
        public void CipherTextDoesNotOpenWithAnotherKey()
        {
            string cipher = DORLERIOCrypto.DorlerioEncrypt(Text, "0123456789abcdef", false);

            Assert.ThrowsAny<CryptographicException>(() => DORLERIOCrypto.DorlerioDecrypt(cipher, "fedcba9876543210"));
        }
    }
}
