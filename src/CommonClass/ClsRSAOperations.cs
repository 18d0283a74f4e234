/*
 * Holds an RSA key pair in XML key form, read lazily from an encrypted row of iDealConfig.xml. It
 * uses the pair to encrypt and decrypt short UTF-8 strings with PKCS#1 v1.5 padding and to export
 * the public key as PEM. On first use, GetPublicKey and GetPrivateKey call LoadKeyPair, which
 * decrypts both stored attributes with EncryptDecrypt and caches them in static fields that
 * nothing here clears. RsaEncrypt and ExportPublicKeyToPem need only the public key, while
 * RsaDecrypt needs the private key. UpdateRsaKeyPair writes a pair back into the same row,
 * encrypted with the same passphrase.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
namespace CommonClass
{
    public class ClsRSAOperations
    {
        /// <summary>
        /// These fields cache the decrypted key XML. They stay null until LoadKeyPair fills them.
        /// </summary>
        private static string rsaPublicKey;
        private static string rsaPrivateKey;
        /// <summary>
        /// The same passphrase is passed to EncryptDecrypt for both decrypting and encrypting, so
        /// stored attributes must have been encrypted with this exact value.
        /// </summary>
        private static readonly string passValue = "KEY_PAIR_PASSPHRASE_PLACEHOLDER";
        public static string GetPrivateKey()
        {
            // Load the key pair if it isn't loaded yet
            if (string.IsNullOrEmpty(rsaPrivateKey))
            {
                // LoadKeyPair reloads both keys, but each getter checks only its own field.
                LoadKeyPair();
            }
            return rsaPrivateKey;
        }
        public static string GetPublicKey()
        {
            // Load the key pair if it isn't loaded yet
            if (string.IsNullOrEmpty(rsaPublicKey))
            {
                LoadKeyPair();
            }
            return rsaPublicKey;
        }
        private static void LoadKeyPair()
        {
            // RepositoryPath, XmlDataBasePath and the file name are concatenated directly, so the
            // separators must be part of the setting values.
            var iDealConfigFilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "iDealConfig.xml";
            if (!System.IO.File.Exists(iDealConfigFilePath))
            {
                throw new FileNotFoundException("Ideal configuration file not found");
            }

            var xdoc = XDocument.Load(iDealConfigFilePath);

            // This matches the first Row whose IsActive is exactly "true" (case-sensitive) and
            // whose Name is "RsaKeyPair". A Row missing either attribute that is reached before
            // the match throws NullReferenceException on .Value.
            var Details = xdoc.Descendants("Row").Where(e => e.Attribute("IsActive").Value.Equals("true") && e.Attribute("Name").Value.Equals("RsaKeyPair")).FirstOrDefault();

            if (Details == null)
            {
                throw new ArgumentNullException("RSA Key pair value not found.");
            }

            // A missing attribute throws on .Value, while an attribute that is present but empty
            // reaches the ArgumentNullException below.
            var encPublicKey = Details.Attribute("RsaPublicKey").Value;
            var encPrivateKey = Details.Attribute("RsaPrivateKey").Value;
            if (string.IsNullOrEmpty(encPublicKey) || string.IsNullOrEmpty(encPrivateKey))
            {
                throw new ArgumentNullException("RSA Key pair value not found.");
            }
            // A failure before these lines leaves both fields empty, so the next getter call tries
            // the whole load again.
            rsaPublicKey = EncryptDecrypt.Decrypt(encPublicKey, passValue);
            rsaPrivateKey = EncryptDecrypt.Decrypt(encPrivateKey, passValue);
        }
        private static void GenerateAndUpdateKeyPair()
        {
        }
        /// <summary>
        /// Encrypts the two XML strings below with passValue, stores them in the active RsaKeyPair
        /// row and saves the file; when no such row exists, nothing is written. The cached static
        /// fields are not refreshed, so a running process keeps the keys it has already loaded.
        /// </summary>
        private static void UpdateRsaKeyPair()
        {
            var privateKeyXml = "RSA_PRIVATE_KEY_XML_PLACEHOLDER";
            var publicKeyXml = "<RSAKeyValue><Modulus>11hmIgmowgiLoHqpSysIZ3wwA18MI+rflG90qb1+REC/vrFrVL5E2E6yU4H+Hya3TyaG1YF/qGTPyqdx08lL8L9/WFav6exE8PS/z1Yt8ii4jcNf9tlR0/9GFK3jj65B0CtSXgccGwR+0F6VZ82t1B4B9lwnCjpMcqVW232cjmyOuqJvZLRUCkPSEm7x5ntAWn40CRijnYB5WVDyfC9DaYuKHc+o0uZFzV1tBY+/EosD5R87GhZf1Y3C24848YrO4mefbu9GVLC+SlaBA0IHdOTae6KnZ8nz7h+ukmKBPVxuSPUHeKJFL9EnwzrBAZjqhT1X+a6B0CwTsMtzWWsEtQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            var iDealConfigFilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "iDealConfig.xml";
            if (!System.IO.File.Exists(iDealConfigFilePath))
            {
                throw new FileNotFoundException("Ideal configuration file not found");
            }

            var xdoc = XDocument.Load(iDealConfigFilePath);

            var Details = xdoc.Descendants("Row").Where(e => e.Attribute("IsActive").Value.Equals("true") && e.Attribute("Name").Value.Equals("RsaKeyPair")).FirstOrDefault();

            if (Details != null)
            {
                var encryptPrivateKey = EncryptDecrypt.Encrypt(privateKeyXml, passValue);
                var encryptPublicKey = EncryptDecrypt.Encrypt(publicKeyXml, passValue);
                Details.SetAttributeValue("RsaPrivateKey", encryptPrivateKey);
                Details.SetAttributeValue("RsaPublicKey", encryptPublicKey);
                xdoc.Save(iDealConfigFilePath);
            }
        }
        public static string ExportPublicKeyToPem()
        {
            using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            // FromXmlString takes the RSAKeyValue XML that LoadKeyPair decrypts, and
            // ExportParameters(false) returns only the modulus and exponent.
            rsa.FromXmlString(GetPublicKey());
            RSAParameters publicKeyParams = rsa.ExportParameters(false);

            // The modulus and exponent form the RSAPublicKey sequence, which SubjectPublicKeyInfo
            // wraps to give the "PUBLIC KEY" PEM form. Their bytes are unsigned, so they are read as
            // positive integers.
            DerSequence rsaPublicKeySequence = new DerSequence(
                new DerInteger(new BigInteger(1, publicKeyParams.Modulus)),
                new DerInteger(new BigInteger(1, publicKeyParams.Exponent))
            );

            SubjectPublicKeyInfo publicKeyInfo = new SubjectPublicKeyInfo(
                new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.113549.1.1.1"), DerNull.Instance), // RSA algorithm OID, with NULL parameters
                rsaPublicKeySequence.GetDerEncoded()
            );

            byte[] publicKeyBytes = publicKeyInfo.GetEncoded();

            StringBuilder pemBuilder = new StringBuilder();
            pemBuilder.AppendLine("-----BEGIN PUBLIC KEY-----");
            // ToBase64String writes the whole DER body on a single line between the markers.
            pemBuilder.AppendLine(Convert.ToBase64String(publicKeyBytes));
            pemBuilder.AppendLine("-----END PUBLIC KEY-----");

            return pemBuilder.ToString();
        }

        /// <summary>
        /// PKCS#1 v1.5 limits the plaintext to the modulus size minus 11 bytes, measured after
        /// UTF-8 encoding; with a 2048-bit key that is 256 - 11 = 245 bytes. The padding is random,
        /// so encrypting the same message twice gives different output.
        /// </summary>
        public static string RsaEncrypt(string message)
        {
            using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(GetPublicKey());

            // Convert the text to UTF8 bytes
            byte[] textBytes = Encoding.UTF8.GetBytes(message);

            // Encrypt the bytes
            byte[] encryptedBytes = rsa.Encrypt(textBytes, RSAEncryptionPadding.Pkcs1);
            return Convert.ToBase64String(encryptedBytes);
        }
        public static string RsaDecrypt(string encryptedMessage)
        {
            // This restores Base64 padding that the sender trimmed: a 342-character input has a
            // remainder of 2 and gets "==" to reach 344. A remainder of 1 gets "===", which
            // FromBase64String still rejects.
            int paddingLength = encryptedMessage.Length % 4;
            if (paddingLength > 0)
            {
                encryptedMessage += new string('=', 4 - paddingLength); // Add padding if needed
            }
            using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(GetPrivateKey());

            // Convert the encrypted text from Base64 to bytes
            byte[] encryptedBytes = Convert.FromBase64String(encryptedMessage);

            // Decrypt the bytes
            byte[] decryptedBytes = rsa.Decrypt(encryptedBytes, RSAEncryptionPadding.Pkcs1);

            // Convert the decrypted bytes to UTF8 string
            return Encoding.UTF8.GetString(decryptedBytes);
        }

    }
}
