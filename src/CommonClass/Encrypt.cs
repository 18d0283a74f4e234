/*
 * Applies a repeating-key XOR to a string's characters and wraps values between "#End#" markers.
 * XorC works on UTF-16 bytes, changes only the low byte of each character, and logs failures
 * through Serilog instead of throwing.
 */
using System;
using System.Text;
using Serilog;

namespace CommonClass
{
    public class Encrypt
    {
        public const string sKey1 = "PLACEHOLDER_KEY1";
        public const string sKey2 = "PLACEHOLDER_KEY2";

        public static string XorC(string sData, string sKey)
        {
            string outdata = "";

            try
            {
                long i = 0;
                long j = 0;
                byte[] bytIn = null;
                byte[] bytOut = null;
                byte[] k = null;
                // The non-short-circuit | evaluates both lengths, so a null argument throws here
                // and the catch returns an empty string.
                if ((sData.Length == 0) | (sKey.Length == 0))
                {
                    outdata = "Invalid argument(s) used";
                    return outdata;
                }
                if (sData.StartsWith("xxx"))
                {
                    // A value that starts with "xxx" loses its first seven characters before the
                    // XOR.
                    sData = sData.Substring(7, sData.Length - 7);
                }
                else
                {
                }
                bytIn = System.Text.Encoding.Unicode.GetBytes(sData);
                bytOut = System.Text.Encoding.Unicode.GetBytes(sData);
                k = System.Text.Encoding.Unicode.GetBytes(sKey);
                j = bytIn.GetLowerBound(0);
                // For data "AB" and key "k", bytes 0 and 2 are XORed with key byte 0, and bytes 1
                // and 3 stay as copied.
                while (!(j > bytIn.GetUpperBound(0) - 1))
                {
                    bytOut[(int)j] = (byte)(bytIn[(int)j] ^ k[(int)i]);
                    i += 2;
                    if (i > k.GetUpperBound(0))
                    {
                        i = 0;
                    }

                    j += 2;
                }
                outdata = System.Text.Encoding.Unicode.GetString(bytOut);
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "Error in Encrypt.XorC()");
            }

            return outdata;
        }

        public string GetCertificateIdentificationString(string OtherPer)
        {
            return "#End#" + OtherPer + "#End#";
        }
    }
}
