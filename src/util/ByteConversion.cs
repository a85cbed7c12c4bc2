using System;
using System.Globalization;

namespace VGMToolbox.util
{
    public static class ByteConversion
    {
        // Takes a decimal number ("16") or a hexadecimal one with a "0x" prefix ("0x10").
        public static long GetLongValueFromString(string value)
        {
            if (value.StartsWith("0x", StringComparison.Ordinal))
            {
                return long.Parse(value.Substring(2), NumberStyles.HexNumber);
            }

            return long.Parse(value);
        }
    }
}
