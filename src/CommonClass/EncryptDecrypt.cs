/*
 * Encrypts and decrypts data with TripleDES and hashes strings with MD5. The byte-array Encrypt
 * and Decrypt take an explicit key and IV. The string overloads derive both through
 * PasswordDeriveBytes with a fixed salt, from the private password field or from that field joined
 * with a caller's pass, and carry ciphertext as Base64 over UTF-16 text. A string encrypted with a
 * pass must be decrypted by the overload given the same pass.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace CommonClass
{
    public class  EncryptDecrypt
    {
        // Encrypt the byte array using the TripleDES algorithm
        // using a specific key and initialization vector
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            // Create a stream that will hold our encrypted data
            MemoryStream ms = new MemoryStream();

            // Get a TripleDES object
            TripleDES tdes = TripleDES.Create();

            // The TripleDES key setter rejects lengths other than 16 or 24 bytes, and the IV must
            // be 8 bytes, the cipher's block size.
            tdes.Key = Key;
            tdes.IV = IV;

            CryptoStream cs = new CryptoStream(ms, tdes.CreateEncryptor(),
                CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream writes the final padded block into ms, so reading ms before
            // this would miss it.
            cs.Close();
            return ms.ToArray();
        }

        // Encrypt the string using the TripleDES algorithm
        // using the predefined key and initialization vector
        public static string Encrypt(string clearText)
        {
            // Null or empty input returns an empty string rather than ciphertext.
            if (clearText == "" || clearText == null)
                return "";

            byte[] bytes = Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // The key and IV come from one derived byte stream, 24 bytes and then 8, so Decrypt
            // must request the same sizes in the same order to get matching values.
            byte[] encryptedData = Encrypt(bytes, pdb.GetBytes(24), pdb.GetBytes(8));
            return Convert.ToBase64String(encryptedData);
        }

        // Encrypt the string using the TripleDES algorithm
        // using a predefined key plus a user key
        public static string Encrypt(string clearText, string pass)
        {
            if (clearText == "" || clearText == null)
                return "";

            byte[] bytes = Encoding.Unicode.GetBytes(clearText);
            // The caller's pass is appended to the shared password, so the derived key and IV
            // change with pass.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password + pass, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] encryptedData = Encrypt(bytes, pdb.GetBytes(24), pdb.GetBytes(8));
            return Convert.ToBase64String(encryptedData);
        }

        // Decrypt the byte array using the TripleDES algorithm
        // using a specific key and initialization vector
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            // Create a stream that will hold our decrypted data
            MemoryStream ms = new MemoryStream();

            // Get a TripleDES object
            TripleDES tdes = TripleDES.Create();

            tdes.Key = Key;
            tdes.IV = IV;

            CryptoStream cs = new CryptoStream(ms, tdes.CreateDecryptor(),
                CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Padding is checked and removed when the stream closes, so a wrong key or damaged
            // data usually throws a CryptographicException here.
            cs.Close();
            return ms.ToArray();
        }

        // Decrypt the string using the TripleDES algorithm
        // using the predefined key and initialization vector
        public static string Decrypt(string cipherText)
        {
            if (cipherText == "" || cipherText == null)
                return "";

            // Input that isn't valid Base64 throws a FormatException here.
            byte[] bytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] decryptedData = Decrypt(bytes, pdb.GetBytes(24), pdb.GetBytes(8));
            // Decodes as UTF-16 to match the encoding used by the string Encrypt overloads.
            return Encoding.Unicode.GetString(decryptedData);
        }

        // Decrypt the string using the TripleDES algorithm
        // using a predefined key plus a user key
        public static string Decrypt(string cipherText, string pass)
        {
            if (cipherText == "" || cipherText == null)
                return "";

            byte[] bytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password + pass, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] decryptedData = Decrypt(bytes, pdb.GetBytes(24), pdb.GetBytes(8));
            return Encoding.Unicode.GetString(decryptedData);
        }

        // Hash the string using MD5 cryptographic hash
        // should not be used for anything super-important,
        // but it could serve for some things
        public static string GetMD5Hash(string value)
        {
            // Builds 32 uppercase hexadecimal characters, two for each byte of the 16-byte MD5
            // digest of the UTF-8 input.
            StringBuilder sb = new StringBuilder();
            // Create an md5 provider
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Provider.ComputeHash(Encoding.UTF8.GetBytes(value));

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            foreach (byte d in data)
                sb.Append(d.ToString("x2").ToUpper());

            // Return the hexadecimal string.
            return sb.ToString();
        }

        /// <summary>
        /// This is the shared secret behind every string overload, and changing it leaves earlier
        /// ciphertext undecryptable through those overloads.
        /// </summary>
        private static string password = "PLACEHOLDER_PASSWORD";
     }
}
