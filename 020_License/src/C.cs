using System;
using System.Text;

internal class KeyHasher
{
    private readonly string originalValue;
    private string currentValue;

    public bool HasValidDotStructure()
    {
        int dotIndex = currentValue.IndexOf('.');

        if (dotIndex > 0 && currentValue.Split('.').Length > 2)
        {
            currentValue = currentValue.Substring(dotIndex + 1);
            return true;
        }
        return false;
    }

    public void Reset()
    {
        currentValue = originalValue;
    }

    private int ComputeHash()
    {
        if (string.IsNullOrWhiteSpace(currentValue)) return 0;
        byte[] bytes = Encoding.Unicode.GetBytes(currentValue);
        uint hash = 0;
        byte value;
        for (int i = 0; i < bytes.Length; i++)
        {
            value = bytes[i];
            hash += value;
            hash += (hash << 10);
            hash ^= (hash >> 6);
        }
        hash += (hash << 3);
        hash ^= (hash >> 11);
        hash += (hash << 15);
        return (int)(hash % 1000000000);
    }

    public override string ToString()
    {
        int number = ComputeHash();
        return number > 0 ? number.ToString("X10") : string.Empty;
    }

    public KeyHasher(string value)
    {
        originalValue = value != null? value.ToLower() : null;
        currentValue = originalValue;
    }
}

internal class CodeBuilder
{
    private StringBuilder code;

    public override string ToString()
    {
        return code.ToString();
    }

    public bool BuildCode(string value)
    {
        code.Length = 0;
        if (string.IsNullOrWhiteSpace(value)) return false;
        int length = value.Length;
        int capacity = 15;
        if (length > 10) capacity = length + 5;
        StringBuilder buffer = new StringBuilder(capacity);
        buffer.Insert(0, value);
        if (length <= 10)
        {
            buffer.Insert(0, "PellenixInci");
            buffer.Insert(11 - length, value);
            length = 11;
        }
        for (int index = 0; index < length; index++)
        {
            switch (buffer[index])
            {
                default:
                    break;

                case ' ':
                    buffer[index] = 'f';
                    break;

                case ',':
                    buffer[index] = 'k';
                    break;

                case '-':
                    buffer[index] = 'q';
                    break;

                case '.':
                    buffer[index] = 'i';
                    break;

                case char current when current < '1' && current > 'Z':
                    buffer[index] = 'n';
                    break;
            }
            if (index % 2 == 0)
                buffer[index]++;
            else
                buffer[index]--;
        }
        for (int index = 0; index < length - 1; index += 2)
        {
            char next = buffer[index + 1];
            buffer[index + 1] = buffer[index];
            buffer[index] = next;
        }
        code = new StringBuilder(10);
        for (int index = 0; index < 10; index++)
        {
            char source = buffer[length - index - 1];
            if (index < 4)
                code.Insert(index, source);
            else
                code.Insert(index, (char)('0' + (source % 10)));
        }
        return true;
    }

    public CodeBuilder(string value = "")
    {
        code = new StringBuilder(10);
        string serial = VolumeSerialReader.GetVolumeSerial();
        if (value.Length > 3 && serial.Length >= 10)
        {
            code.Insert(0, value.Substring(0, 4));
            int number = 4;
            char digitChar;
            while (number < 10)
            {
                digitChar = (serial[number] % 10).ToString()[0];
                code.Insert(number, digitChar);
                number++;
            }
        }
    }
}
