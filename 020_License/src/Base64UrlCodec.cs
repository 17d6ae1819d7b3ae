using System.Text;

/// <summary>
/// Decodes a URL-safe Base64 alphabet where 62 is '_' and 63 is '-', and computes a simple string
/// hash.
/// </summary>
internal class Base64UrlCodec
{
    public static uint HashString(string text)
    {
        uint hash = 0;
        unchecked
        {
            for (int index = 0; index < text.Length; index++)
            {
                char current = text[index];
                // Overflow wraps because of the unchecked block, so long strings keep hashing
                // modulo 2^32. Example: "AB" gives 17*65+66 = 1171. Empty text returns 0.
                hash = 17u * hash + current;
            }
        }
        return hash;
    }

    private static char EncodeChar(byte value)
    {
        if (value < 26)
        {
            return (char)(65 + value);
        }
        else if (value < 52)
        {
            // Maps 26..51 to 'a'..'z': 71 + 26 = 97.
            return (char)(71 + value);
        }
        else if (value < 62)
        {
            // Maps 52..61 to '0'..'9': 52 - 4 = 48.
            return (char)(-4 + value);
        }
        else if (value == 62)
        {
            return '_';
        }
        else
        {
            return '-';
        }
    }

    private static byte DecodeChar(char value)
    {
        if (value == '-')
        {
            return 63;
        }
        else if (value == '_')
        {
            return 62;
        }
        else if (value >= 'A' && value <= 'Z')
        {
            return (byte)(value - 65);
        }
        else if (value >= 'a' && value <= 'z')
        {
            return (byte)(value - 97 + 26);
        }
        else if (value >= '0' && value <= '9')
        {
            return (byte)(value - 48 + 52);
        }
        else if (value == '=')
        {
            // 80 marks padding; it is at least 64, so the decoder treats it as "no data" and stops
            // after this group.
            return 80;
        }
        else
        {
            // 100 marks a character to skip, such as whitespace or anything outside the alphabet.
            return 100;
        }
    }

    /// <summary>
    /// Returns the number of decoded characters, or -1 when the input ends before a fourth usable
    /// character in a group.
    /// </summary>
    public static int DecodeToBuilder(string text, out StringBuilder result)
    {
        result = new StringBuilder();

        // Three-slot scratch buffer; only the first count slots are appended for each group.
        StringBuilder buffer = new StringBuilder("   ");

        int length = text.Length;
        int position = 0;
        // The loop needs at least four characters left. A trailing group of fewer than four is
        // silently dropped.
        while (position + 3 < length)
        {
            int count = 0;
            byte first = 0;
            byte second = 0;
            byte third = 0;
            byte sextet1 = 100;
            byte sextet2 = 100;
            byte sextet3 = 100;
            byte sextet4 = 100;

            while (sextet1 == 100 && position < length)
            {
                sextet1 = DecodeChar(text[position++]);
            }

            while (sextet2 == 100 && position < length)
            {
                sextet2 = DecodeChar(text[position++]);
            }

            while (sextet3 == 100 && position < length)
            {
                sextet3 = DecodeChar(text[position++]);
            }

            while (sextet4 == 100 && position < length)
            {
                sextet4 = DecodeChar(text[position++]);
            }

            if (sextet4 == 100)
                return -1;

            // Each byte is emitted only when both sextets that feed it are real data (<64).
            // Example: "QUJD" gives sextets 16,20,9,3 and decodes to "ABC".
            if (sextet1 < 64)
            {
                first += (byte)(sextet1 * 4);
                if (sextet2 < 64)
                {
                    first += (byte)(sextet2 / 16);
                    second += (byte)(sextet2 * 16);
                    if (sextet3 < 64)
                    {
                        second += (byte)(sextet3 / 4);
                        third += (byte)(sextet3 * 64);
                        if (sextet4 < 64)
                        {
                            third += sextet4;
                            buffer[2] = (char)third;
                            count++;
                        }
                        buffer[1] = (char)second;
                        count++;
                    }
                    buffer[0] = (char)first;
                    count++;
                }
            }

            result.Append(buffer.ToString().Substring(0, count));
            // Padding in the last slot ends decoding even if more text follows.
            if (sextet4 == 80)
            {
                break;
            }
        }

        return result.Length;
    }
}
