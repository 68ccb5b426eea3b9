/*
 * Offers string helpers for culture-specific formatting, password character checks and strength
 * scoring, SecureString conversion, and two kinds of encryption. The first kind passes UTF-8 bytes
 * to a native library whose Encrypt and Decrypt work on the caller's array. The other uses RSA
 * with a key from a named CryptoAPI key container or from an XML key file, and carries cipher text
 * as Base64. The RSA encrypt methods log a failure and rethrow it, while the decrypt methods log
 * it and return an empty string.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Cyrivik.APICore.HelperExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Default key container name for the registry-key RSA methods when the caller passes no
        /// name.
        /// </summary>
        private const string _EncryptDecryptKey = "CD51FD41-3037-4389-8FC2-E108BA034525";
        /// <summary>
        /// Provider type passed to every CspParameters built below.
        /// </summary>
        private const int PROV_RSA_FULL = 1;
        private const string MS_STRONG_PROV = "Microsoft Strong Cryptographic Provider";

        /// <summary>
        /// The native function returns void, so the managed overload reads the result back from the
        /// same array it passed in.
        /// </summary>
        [DllImport("ldmsinst.dll", EntryPoint = "Decrypt", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Decrypt(int pwdLen, byte[] pwd);

        [DllImport("ldmsinst.dll", EntryPoint = "Encrypt", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Encrypt(int length, byte[] data);

        /// <summary>
        /// The format string comes first so a call reads as "{0}".Format(provider, value).
        /// </summary>
        public static string Format(this string format, IFormatProvider provider, params object[] args)
        {
            return string.Format(provider, format, args);
        }

        public static string FormatInvariant(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static string FormatCurrent(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Checks whether a password (string) contains any of a set of characters.
        /// </summary>
        /// <param name="password">the String (Password) to be checked</param>
        /// <param name="listofcharacters">A Set of characters to be found</param>
        /// <returns>Whether the password contains any of the characters</returns>
        public static bool ContainsAnyOf(this String password, char[] listofcharacters)
        {
            //iterate over the array of characters
            foreach (char c in listofcharacters)
            {
                // Returns on the first match, and an empty character list gives false.
                if (password.Contains(c.ToString()))
                    return true;
            }
            return false;
        }

        public static bool ContainsAnyOf(this String password, string listofcharacters)
        {
            // Each character of the string is one candidate, so "!?" matches a password holding
            // either '!' or '?'.
            return ContainsAnyOf(password, listofcharacters.ToCharArray());
        }

        /// <summary>
        /// Checks whether a password (string) contains any space characters.
        /// </summary>
        /// <param name="txt">the String (Password) to be checked</param>
        /// <returns>Whether the password contains white space characters</returns>
        public static Boolean HasSpaces(String txt)
        {
            // Only the plain space counts here, so tabs and line breaks give false.
            if (txt.Contains(" "))
            {
                return true;
            }

            return false;
        }

        public static bool HasUppercaseCharacter(string str)
        {
            // Lowercasing leaves the string unchanged only if it has no uppercase letter: "abc1"
            // compares equal and gives false, and "aBc" differs and gives true.
            if (String.Compare(str, str.ToLower(), false) == 0)
                return false;

            return true;
        }

        public static bool HasLowercaseCharacter(string str)
        {
            // Mirrors HasUppercaseCharacter with ToUpper, so "ABC1" gives false and "AbC" gives
            // true.
            if (String.Compare(str, str.ToUpper(), false) == 0)
                return false;

            return true;
        }

        public static bool HasDigit(string str)
        {
            // Only the ASCII digits 0 to 9 match.
            Regex digit = new Regex(@"[0-9]");
            return digit.IsMatch(str);
        }

        /// <summary>
        /// ASCII digits and letters are stripped and anything left counts, such as spaces,
        /// punctuation or letters outside a to z like é. For example, "Ab1!" leaves "!" and gives
        /// true.
        /// </summary>
        public static bool HasNonAlphaNumeric(string str)
        {
            string temp = str;
            Regex digitsRegex = new Regex(@"[0-9]");
            Regex lettersRegex = new Regex(@"[a-z]", RegexOptions.IgnoreCase);
            temp = digitsRegex.Replace(temp, "");
            temp = lettersRegex.Replace(temp, "");
            return (temp.Length > 0);
        }

        public static string FirstLetterUpperCase(this string inString)
        {
            // Null and empty input both give an empty string instead of an exception.
            if (string.IsNullOrEmpty(inString))
                return string.Empty;

            // Only the first character is uppercased and the rest stay as they are, so "hELLO"
            // becomes "HELLO".
            var outString = inString.Substring(0, 1).ToUpper();
            outString += inString.Substring(1, inString.Length - 1);

            return outString;
        }

        public static string LimitTo(this string data, int length)
        {
            // A length at or above the string length returns the string itself, and
            // "abcdef".LimitTo(3) gives "abc".
            return data.Length < length ? data : data.Substring(0, length);
        }

        public static SecureString ConvertToSecureString(this String password)
        {
            SecureString secureString = new SecureString();
            // The SecureString is created before this check, so null input still throws
            // ArgumentNullException.
            if (password == null)
                throw new ArgumentNullException("password");

            foreach (char c in password)
                secureString.AppendChar(c);

            return secureString;
        }
        
        public static bool IsPasswordStrong(this String password)
        {
            // Counts the four character classes found and needs at least three, with length not
            // considered. "Abc1" has upper, lower and digit, so it is strong. "abcdef1" has only
            // two classes, so it is not.
            int rule = 0;

            if (HasUppercaseCharacter(password)) { rule++; }

            if (HasLowercaseCharacter(password)) { rule++; }

            if (HasNonAlphaNumeric(password)) { rule++; }

            if (HasDigit(password)) { rule++; }

            return (rule > 2);
        }

        public static byte[] Encrypt(this String password)
        {
            try
            {
                // UTF-8 keeps every character, and Decrypt reads the bytes back as UTF-8.
                var pass = Encoding.UTF8.GetBytes(password);
                // The returned array is the one the native call worked on, so its length equals
                // the UTF-8 byte count of the password.
                Encrypt(pass.Length, pass);
                return pass;
            }
            catch (Exception ex)
            {
                throw ex;                
            }
        }

        public static string Decrypt(this byte[] encryptedPwd)
        {
            string value = string.Empty;
            try
            {
                // The caller's array is handed to the native routine and then decoded, so
                // afterwards it no longer holds what the caller passed in.
                Decrypt(encryptedPwd.Length, encryptedPwd);
                // UTF-8, the encoding that Encrypt writes.
                value = Encoding.UTF8.GetString(encryptedPwd);
                // Removes every NUL character from the decoded text, wherever it occurs.
                value = value.Replace("\0", string.Empty);
            }
            catch (Exception ex)
            {
                throw ex;                   
            }

            return value;
        }

        /// <summary>
        /// The key argument names a key container, not key material, and defaults to the class
        /// constant.
        /// </summary>
        public static string EncryptStringUsingRegistryKey(this string encryptValue, string publicKey = _EncryptDecryptKey)
        {
            string cipherText = string.Empty;
            if (string.IsNullOrEmpty(publicKey))
                throw new ArgumentNullException("You must provide the name of the registry key for the public key");

            // Encrypt and decrypt must use the same container name and provider, because both load
            // the key pair stored under that name.
            CspParameters cspParams = new CspParameters(PROV_RSA_FULL);
            cspParams.KeyContainerName = publicKey;
            cspParams.ProviderName = MS_STRONG_PROV;

            try
            {
                RSACryptoServiceProvider rsaCryptoProvider = new RSACryptoServiceProvider(cspParams);
                Byte[] plainBytes = UTF8Encoding.UTF8.GetBytes(encryptValue);
                // False selects PKCS#1 v1.5 padding, which limits the input to the key size in
                // bytes minus 11, for example 117 UTF-8 bytes with a 1024-bit key.
                Byte[] encryptedBytes = rsaCryptoProvider.Encrypt(plainBytes, false);
                // Base64 makes the cipher text printable, and the decrypt methods reverse it with
                // FromBase64String.
                cipherText = Convert.ToBase64String(encryptedBytes);
            }
            catch (CryptographicException e)
            {
                // Failures are written to the console and passed on, so no caller stores an empty
                // cipher text in place of the value.
                Console.WriteLine(e.Message);
                throw;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }

            return cipherText;
        }

        public static string EncryptStringUsingXMLFile(this string encryptValue, string publicKeyPath)
        {
            string cipherText = string.Empty;
            if (string.IsNullOrEmpty(publicKeyPath))
                throw new ArgumentNullException("You must provide the path to a xml file for the public key");

            string publicKeyText;

            // Reads the whole file as an XML key string. This sits outside the try, so a missing
            // file throws without being logged.
            using (StreamReader streamReader = new StreamReader(publicKeyPath))
            {
                publicKeyText = streamReader.ReadToEnd();
            }

            CspParameters cspParams = new CspParameters(PROV_RSA_FULL);

            try
            {
                RSACryptoServiceProvider rsaCryptoProvider = new RSACryptoServiceProvider(cspParams);
                // Loads the key from the XML, for which the public parameters are enough when
                // encrypting.
                rsaCryptoProvider.FromXmlString(publicKeyText);
                Byte[] plainBytes = UTF8Encoding.UTF8.GetBytes(encryptValue);
                Byte[] encryptedBytes = rsaCryptoProvider.Encrypt(plainBytes, false);
                cipherText = Convert.ToBase64String(encryptedBytes);
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }

            return cipherText;
        }

        public static string DecryptStringUsingRegistryKey(this string decryptValue, string privateKey = _EncryptDecryptKey)
        {
            string clearText = string.Empty;
            if (string.IsNullOrEmpty(privateKey))
                throw new ArgumentNullException("You must provide the name of the registry key for the public key");

            CspParameters cspParams = new CspParameters(PROV_RSA_FULL);
            cspParams.KeyContainerName = privateKey;
            cspParams.ProviderName = MS_STRONG_PROV;

            try
            {
                RSACryptoServiceProvider rsaCryptoProvider = new RSACryptoServiceProvider(cspParams);
                Byte[] encryptedBytes = System.Convert.FromBase64String(decryptValue);
                // Uses the same padding flag as the encrypt methods, which the cipher text needs
                // in order to decrypt.
                Byte[] plainBytes = rsaCryptoProvider.Decrypt(encryptedBytes, false);
                clearText = UTF8Encoding.UTF8.GetString(plainBytes);
            }
            catch (CryptographicException e)
            {
                // Failures here are only logged, so the caller receives the empty string set at
                // the start.
                Console.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return clearText;
        }

        public static string DecryptStringUsingXMLFile(this string decryptValue, string privateKeyPath)
        {
            string clearText = string.Empty;
            if (string.IsNullOrEmpty(privateKeyPath))
                throw new ArgumentNullException("You must provide the name of the registry key for the public key");

            string privateKeyText;

            using(StreamReader streamReader = new StreamReader(privateKeyPath))
            {
                privateKeyText = streamReader.ReadToEnd();
            }

            CspParameters cspParams = new CspParameters(PROV_RSA_FULL);
            // No container name is set because the key comes from the XML file, which must include
            // the private parameters to decrypt.
            cspParams.ProviderName = MS_STRONG_PROV;

            try
            {
                RSACryptoServiceProvider rsaCryptoProvider = new RSACryptoServiceProvider(cspParams);
                // Loading the key here replaces whatever key the provider was created with.
                rsaCryptoProvider.FromXmlString(privateKeyText);
                Byte[] encryptedBytes = System.Convert.FromBase64String(decryptValue);
                Byte[] plainBytes = rsaCryptoProvider.Decrypt(encryptedBytes, false);
                clearText = UTF8Encoding.UTF8.GetString(plainBytes);
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return clearText;
        }
    }
}
