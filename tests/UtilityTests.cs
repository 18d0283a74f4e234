/*
 * Checks the standalone helpers one call at a time: ClsValidateData.fn_Validate by numeric type
 * code, the EncryptDecrypt and Encrypt string routines, RandomPassword, ClsTableStruct's DataTable
 * conversion, and ClsParallelFileOperations' XML load and save. Each test builds its input inline
 * and asserts on the return value. The tests share no state, and only the XML tests touch disk,
 * through GUID-named files in the temp folder.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using CommonClass;
using WelmeTro;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Each type code gets one accepted and one rejected value, and length matters only where
        /// it is nonzero. Type 4 with length 4 takes "abcd" and refuses the five-letter "abcde",
        /// while type 6 with length 3 takes "abc" and refuses "ab". Type 13 refuses null, and code
        /// 99, which no other case names, accepts anything.
        /// </summary>
        [Theory]
        [InlineData("abc", 1, 0, true)]
        [InlineData(" 0 ", 1, 0, false)]
        [InlineData("Ab12", 2, 0, true)]
        [InlineData("Ab-12", 2, 0, false)]
        [InlineData("Abc", 3, 0, true)]
        [InlineData("Ab1", 3, 0, false)]
        [InlineData("abcd", 4, 4, true)]
        [InlineData("abcde", 4, 4, false)]
        [InlineData("first.last@mail.example.com", 5, 0, true)]
        [InlineData("first@last@mail.com", 5, 0, false)]
        [InlineData("ops@bank24.example.travel", 5, 0, true)]
        [InlineData("abc", 6, 3, true)]
        [InlineData("ab", 6, 3, false)]
        [InlineData("0123", 7, 0, true)]
        [InlineData("12a", 7, 0, false)]
        [InlineData("Ab Cd", 8, 0, true)]
        [InlineData("Ab1", 8, 0, false)]
        [InlineData("Abcdef1!", 9, 0, true)]
        [InlineData("abcdef1!", 9, 0, false)]
        [InlineData("a-b_c. d", 10, 0, true)]
        [InlineData("a/b", 10, 0, false)]
        [InlineData("A comment 1", 11, 0, true)]
        [InlineData("A, comment", 11, 0, false)]
        [InlineData("12.50", 12, 0, true)]
        [InlineData("12,50", 12, 0, false)]
        [InlineData("x", 13, 0, true)]
        [InlineData(null, 13, 0, false)]
        [InlineData("a-b_c.d", 14, 0, true)]
        [InlineData("a b", 14, 0, false)]
        [InlineData("anything !", 99, 0, true)]
        public void FnValidateAppliesEachValidationType(string value, int type, int length, bool expected)
        {
            Assert.Equal(expected, new ClsValidateData().fn_Validate(value, type, length));
        }

        [Fact]
        public void EncryptDecryptRoundTripsWithAndWithoutUserKey()
        {
            // Encrypting with and without a user key gives different cipher texts, and each
            // decrypts only through the matching overload.
            string cipher = EncryptDecrypt.Encrypt("Server=db;Pwd=secret");
            Assert.NotEqual("Server=db;Pwd=secret", cipher);
            Assert.Equal("Server=db;Pwd=secret", EncryptDecrypt.Decrypt(cipher));

            string keyed = EncryptDecrypt.Encrypt("Server=db;Pwd=secret", "userkey");
            Assert.NotEqual(cipher, keyed);
            Assert.Equal("Server=db;Pwd=secret", EncryptDecrypt.Decrypt(keyed, "userkey"));

            // Empty and null input yield an empty string rather than an exception, in both
            // directions.
            Assert.Equal("", EncryptDecrypt.Encrypt(""));
            Assert.Equal("", EncryptDecrypt.Encrypt(null, "userkey"));
            Assert.Equal("", EncryptDecrypt.Decrypt(""));
            Assert.Equal("", EncryptDecrypt.Decrypt(null, "userkey"));
        }

        [Fact]
        public void GetMD5HashGivesUpperCaseHex()
        {
            // The standard MD5 digest of "abc", as 32 upper-case hex digits with no separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", EncryptDecrypt.GetMD5Hash("abc"));
        }

        [Fact]
        public void XorCRoundTripsAndDropsTheXxxPrefix()
        {
            // XorC is its own inverse for a given key: applying it twice returns the input, and a
            // two-character string works as well.
            string scrambled = Encrypt.XorC("Hello World", Encrypt.sKey1);
            Assert.NotEqual("Hello World", scrambled);
            Assert.Equal("Hello World", Encrypt.XorC(scrambled, Encrypt.sKey1));
            Assert.Equal("Hi", Encrypt.XorC(Encrypt.XorC("Hi", Encrypt.sKey1), Encrypt.sKey1));
            // "xxx" and four more characters are cut before the rest is scrambled.
            Assert.Equal(scrambled, Encrypt.XorC("xxx1234Hello World", Encrypt.sKey1));
        }

        [Fact]
        public void XorCRejectsAnEmptyArgument()
        {
            // Bad input is signalled by this fixed text in the return value, not by an exception,
            // so a caller must compare the result against it.
            Assert.Equal("Invalid argument(s) used", Encrypt.XorC("", Encrypt.sKey1));
            Assert.Equal("Invalid argument(s) used", Encrypt.XorC("data", ""));
        }

        [Fact]
        public void GetCertificateIdentificationStringWrapsTheValue()
        {
            // The value comes back unchanged between two "#End#" markers.
            Assert.Equal("#End#CN=Bank#End#", new Encrypt().GetCertificateIdentificationString("CN=Bank"));
        }

        [Fact]
        public void GetPasswordGivesFourLettersAndFourDigits()
        {
            string password = new RandomPassword().GetPassword();
            // Four lower-case letters followed by a number from 1000 to 9999, because the first
            // digit excludes zero.
            Assert.Matches(new Regex("^[a-z]{4}[1-9][0-9]{3}$"), password);
        }

        [Fact]
        public void FunPubAllGetTblStructDataListsColumnsAndRowsAsText()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(1, "One");
            // A DBNull cell must come back as an empty string, and the int column as its decimal
            // text.
            table.Rows.Add(2, DBNull.Value);

            ClsTableStruct result = new ClsTableStruct().FunPubAllGetTblStructData(table);

            Assert.Equal(new[] { "Id", "Name" }, result.ObjPubLstStrClmnNames);
            Assert.Equal(new[] { "1", "One" }, result.ObjPubLstLstStrData[0]);
            Assert.Equal(new[] { "2", "" }, result.ObjPubLstLstStrData[1]);
        }

        [Fact]
        public void SaveXDocumentAndGetXDocumentRoundTrip()
        {
            // A GUID name keeps separate runs from colliding in the shared temp folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.True(ClsParallelFileOperations.SaveXDocument(new XDocument(new XElement("Root", new XAttribute("A", "1"))), path));
            Assert.Equal("1", ClsParallelFileOperations.GetXDocument(path).Root.Attribute("A").Value);
            File.Delete(path);
        }

        [Fact]
        public void GetXDocumentAndSaveXDocumentRejectMissingInput()
        {
            // A missing file and a null path both give null, and a null document or a
            // whitespace-only path make SaveXDocument return false.
            Assert.Null(ClsParallelFileOperations.GetXDocument(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));
            Assert.Null(ClsParallelFileOperations.GetXDocument(null));
            Assert.False(ClsParallelFileOperations.SaveXDocument(null, Path.Combine(Path.GetTempPath(), "x.xml")));
            Assert.False(ClsParallelFileOperations.SaveXDocument(new XDocument(new XElement("Root")), " "));
        }
    }
}
