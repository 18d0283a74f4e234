/*
 * Checks the RSA key pair that ClsRSAOperations reads from iDealConfig.xml. It tests that the
 * public and private halves load and share a modulus, that encryption round-trips with and without
 * Base64 padding, and that the PEM export wraps the public key in the expected DER layout. The
 * failure cases build throwaway repositories with chosen config rows. They run LoadPublicKey under
 * a changed RepositoryPath and read back the outcome it leaves in the domain's data as a string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using CommonClass;
using Xunit;

namespace Tests
{
    /// <summary>The RSA key pair of iDealConfig.xml. Each failure is loaded in a domain of its own, where no pair is cached yet.</summary>
    public class RSAOperationsTests
    {
        [Fact]
        public void TheShippedKeyPairLoads()
        {
            var publicKey = new RSACryptoServiceProvider();
            publicKey.FromXmlString(ClsRSAOperations.GetPublicKey());
            var privateKey = new RSACryptoServiceProvider();
            privateKey.FromXmlString(ClsRSAOperations.GetPrivateKey());

            Assert.True(publicKey.PublicOnly);
            Assert.False(privateKey.PublicOnly);
            // Equal moduli show that both XML strings describe the same key pair, since the
            // private parameters carry the public modulus too.
            Assert.Equal(publicKey.ExportParameters(false).Modulus, privateKey.ExportParameters(true).Modulus);
        }

        [Fact]
        public void AMessageEncryptedWithThePairDecryptsToItself()
        {
            string encrypted = ClsRSAOperations.RsaEncrypt("Reporting date 31-03-2026");

            // A 256-byte ciphertext from a 2048-bit key encodes to ceil(256/3)*4 = 344 Base64
            // characters. Since 256 leaves one byte in the last group, the text ends in "==".
            Assert.Equal(344, encrypted.Length);
            Assert.Equal("Reporting date 31-03-2026", ClsRSAOperations.RsaDecrypt(encrypted));
            // Stripping that "==" padding must still decrypt, so RsaDecrypt has to accept unpadded
            // Base64.
            Assert.Equal("Reporting date 31-03-2026", ClsRSAOperations.RsaDecrypt(encrypted.TrimEnd('=')));
        }

        [Fact]
        public void ExportPublicKeyToPemWrapsTheModulusAndExponent()
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(ClsRSAOperations.GetPublicKey());
            RSAParameters key = rsa.ExportParameters(false);

            // The PEM is expected as exactly three non-empty lines, so the Base64 body must be one
            // unwrapped line.
            string[] lines = ClsRSAOperations.ExportPublicKeyToPem().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal("-----BEGIN PUBLIC KEY-----", lines[0]);
            Assert.Equal("-----END PUBLIC KEY-----", lines[2]);
            string der = BitConverter.ToString(Convert.FromBase64String(lines[1])).Replace("-", "");
            string algorithm = "06092A864886F70D010101";
            // Rebuilds the expected RSAPublicKey DER. It is a SEQUENCE of 0x10A bytes holding the
            // modulus as an INTEGER of 0x101 bytes, where a leading 00 before the 256 modulus
            // bytes keeps it positive, and the exponent as a 3-byte INTEGER.
            string rsaPublicKey = "3082010A0282010100" + BitConverter.ToString(key.Modulus).Replace("-", "") + "0203" + BitConverter.ToString(key.Exponent).Replace("-", "");
            Assert.StartsWith("3082", der);
            // The algorithm identifier must appear as its own SEQUENCE followed by a NULL
            // parameter.
            Assert.Contains("300D" + algorithm + "0500", der);
            // The key must come last, inside a BIT STRING of 0x10F bytes whose first content byte
            // 00 counts no unused bits.
            Assert.EndsWith("0382010F00" + rsaPublicKey, der);
        }

        /// <summary>
        /// Reports the outcome by name instead of throwing, so the exception type crosses back from
        /// the other domain as plain data.
        /// </summary>
        private static void LoadPublicKey()
        {
            try
            {
                ClsRSAOperations.GetPublicKey();
                AppDomain.CurrentDomain.SetData("result", "loaded");
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("result", ex.GetType().Name);
            }
        }

        /// <summary>A repository whose iDealConfig.xml holds the given rows, ending with a separator as RepositoryPath does.</summary>
        private static string RepositoryWith(params XElement[] rows)
        {
            string root = Repository.NewFolder();
            Directory.CreateDirectory(Path.Combine(root, "XmlDataBase"));
            new XElement("Document", rows).Save(Path.Combine(root, "XmlDataBase", "iDealConfig.xml"));
            return root + "/";
        }

        /// <summary>The shipped key pair row, active or not, its public key emptied when asked.</summary>
        private static XElement KeyPair(string isActive, bool emptyPublicKey = false)
        {
            // Uses the first Row of the shipped config as a template so the key values stay real;
            // only IsActive and, when asked, RsaPublicKey are changed.
            XElement row = XDocument.Load(Path.Combine(Repository.XmlDataBase, "iDealConfig.xml")).Root.Elements("Row").First();
            row.SetAttributeValue("IsActive", isActive);
            if (emptyPublicKey)
            {
                row.SetAttributeValue("RsaPublicKey", "");
            }
            return row;
        }

        [Fact]
        public void AMissingFileRowOrKeyIsReported()
        {
            // There are four cases: no config file, only an inactive row, an active row with an
            // empty public key, and an inactive empty row before a full active one. The last must
            // still load, because the active row is picked rather than the first.
            Assert.Equal(nameof(FileNotFoundException), Repository.WithSetting("RepositoryPath", Repository.NewFolder() + "/", LoadPublicKey));
            Assert.Equal(nameof(ArgumentNullException), Repository.WithSetting("RepositoryPath", RepositoryWith(KeyPair("false")), LoadPublicKey));
            Assert.Equal(nameof(ArgumentNullException), Repository.WithSetting("RepositoryPath", RepositoryWith(KeyPair("true", emptyPublicKey: true)), LoadPublicKey));
            Assert.Equal("loaded", Repository.WithSetting("RepositoryPath", RepositoryWith(KeyPair("false", emptyPublicKey: true), KeyPair("true")), LoadPublicKey));
        }
    }
}
