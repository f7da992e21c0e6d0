using System;

namespace CrystalDelivery
{
    /// <summary>
    /// Base32 decoding as RFC 4648 defines it (alphabet A-Z then 2-7, '=' padding): every
    /// character carries 5 bits, so 16 characters give 10 bytes. A character outside the
    /// alphabet throws ArgumentException.
    /// </summary>
    public static class Base32Encoding
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static byte[] ToBytes(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            input = input.TrimEnd('=');
            byte[] output = new byte[input.Length * 5 / 8];
            int buffer = 0;
            int bitsInBuffer = 0;
            int index = 0;

            foreach (char c in input)
            {
                int value = Alphabet.IndexOf(char.ToUpperInvariant(c));
                if (value < 0)
                {
                    throw new ArgumentException("Character '" + c + "' is not Base32.", "input");
                }

                buffer = (buffer << 5) | value;
                bitsInBuffer += 5;
                if (bitsInBuffer >= 8)
                {
                    bitsInBuffer -= 8;
                    output[index++] = (byte)(buffer >> bitsInBuffer);
                    buffer &= (1 << bitsInBuffer) - 1;
                }
            }

            return output;
        }
    }
}
