/*
 * Generates eight-character passwords made of four lowercase letters followed by a four-digit
 * number, drawing every value from a shared cryptographic random generator through NextInt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonClass
{
    public class RandomPassword
    {
        private static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

        private string RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();

            char ch;

            for (int i = 0; i < size; i++)
            {
                // NextInt(0, 26) yields 0 to 25, so ch is 'A' to 'Z'.
                ch = Convert.ToChar(65 + NextInt(0, 26));
                builder.Append(ch);
            }

            if (lowerCase)
                return builder.ToString().ToLower();

            return builder.ToString();
        }

        public string GetPassword()
        {
            //Get the first four simple chracters ..a to z
            StringBuilder builder = new StringBuilder();
            builder.Append(RandomString(4, true));
            // max is exclusive, so the number is 1000 to 9998.
            builder.Append(RandomNumber(1000, 9999));
            return builder.ToString();
        }

        private int RandomNumber(int min, int max)
        {
            return NextInt(min, max);
        }

        private static int NextInt(int min, int max)
        {
            if (max <= min)
                return min;

            uint range = (uint)(max - min);
            // The top remainder is rejected so every residue is equally likely: for range 26 the
            // remainder is 21, so draws at or above 4294967274 are retried.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;
            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);

            return (int)(min + value % range);
        }
    }
}
