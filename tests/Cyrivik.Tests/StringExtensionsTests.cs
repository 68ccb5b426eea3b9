/*
 * Checks the string helpers in three groups. The first covers formatting, truncation,
 * capitalisation, password strength and character checks. The second is a round trip through
 * Encrypt and Decrypt. The third is RSA encryption with a named key container and with XML key
 * files written from a fresh 1024-bit key.
 */
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using Cyrivik.APICore.HelperExtensions;
using Xunit;

namespace Cyrivik.Tests
{
    /// <summary>
    /// StringExtensions: the text helpers, the password rules and the encryption helpers.
    /// </summary>
    public class StringExtensionsTests
    {
        [Fact]
        public void TextHelpersAndPasswordRules()
        {
            Assert.Equal("GetListing(Company, 0, 1.5)", "GetListing({0}, {1}, {2})".FormatInvariant("Company", 0, 1.5));
            // The German culture uses a comma as the decimal separator, so 1.5 becomes "1,5",
            // unlike the invariant result above.
            Assert.Equal("1,5", "{0}".Format(new CultureInfo("de-DE"), 1.5));
            Assert.Equal("Cyrivik", "Cyrivik Office Cloud".LimitTo(7));
            Assert.Equal("Cy", "Cy".LimitTo(7));
            Assert.Equal("Office cloud", "office cloud".FirstLetterUpperCase());
            // A null string gives an empty string rather than throwing.
            Assert.Equal("", ((string)null).FirstLetterUpperCase());

            // The passing cases have lower-case letters and digits plus an upper-case letter or a
            // symbol; lower case with digits only, or upper case with symbols and no digits, both
            // fail.
            Assert.True("Abc12345".IsPasswordStrong());
            Assert.True("abc#1234".IsPasswordStrong());
            Assert.False("abcdef12".IsPasswordStrong());
            Assert.False("ABCDEF!!".IsPasswordStrong());
            Assert.True(StringExtensions.HasSpaces("two words"));
            // A tab does not count as a space.
            Assert.False(StringExtensions.HasSpaces("tab\there"));
            Assert.True("pa$$word".ContainsAnyOf("!$%"));
            Assert.False("password".ContainsAnyOf(new[] { '!', '$' }));
        }

        [Fact]
        public void EncryptThenDecryptThroughTheNativeLibrary()
        {
            byte[] Encrypted = "Cloud#2026".Encrypt();
            Assert.NotEqual(System.Text.Encoding.ASCII.GetBytes("Cloud#2026"), Encrypted);
            Assert.Equal("Cloud#2026", Encrypted.Decrypt());
            // A non-ASCII character survives the round trip.
            Assert.Equal("Pässwort#1", "Pässwort#1".Encrypt().Decrypt());
        }

        [Fact]
        public void RsaWithAKeyContainerAndWithXmlKeyFiles()
        {
            string Cipher = "Quarterly report".EncryptStringUsingRegistryKey("cyrivik-tests-container");
            Assert.NotEqual("", Cipher);
            Assert.Equal("Quarterly report", Cipher.DecryptStringUsingRegistryKey("cyrivik-tests-container"));

            string Folder = TestService.TempFolder();
            string PublicKey = Path.Combine(Folder, "public.xml"), PrivateKey = Path.Combine(Folder, "private.xml");
            using (var Rsa = new RSACryptoServiceProvider(1024))
            {
                File.WriteAllText(PublicKey, Rsa.ToXmlString(false));
                File.WriteAllText(PrivateKey, Rsa.ToXmlString(true));
            }
            Cipher = "Board minutes".EncryptStringUsingXMLFile(PublicKey);
            Assert.Equal("Board minutes", Cipher.DecryptStringUsingXMLFile(PrivateKey));
            // Decrypting with the public key gives an empty string instead of throwing.
            Assert.Equal("", Cipher.DecryptStringUsingXMLFile(PublicKey));

            // Text past the key's limit is refused, not turned into an empty cipher text.
            Assert.Throws<CryptographicException>(() => new string('x', 200).EncryptStringUsingXMLFile(PublicKey));
            Assert.Throws<CryptographicException>(() => new string('x', 200).EncryptStringUsingRegistryKey("cyrivik-tests-container"));
        }
    }
}
