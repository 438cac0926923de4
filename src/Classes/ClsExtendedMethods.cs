/*
 * Converts between positive integers and spreadsheet-style column letters in both directions,
 * using the shared uppercase alphabet. Chr gives one letter for 1 to 26, two letters for 27 to
 * 700, and "NA" otherwise. Asc reverses this for one- or two-character strings, ignoring case.
 */
using System;

namespace FIUReporting.Classes
{
    public static class ClsExtendedMethods
    {
        private const string alphabets = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Na = "NA";
        public static string Chr(this int p_intByte)
        {
            int intTempModulus;
            int intTempQuotient;
            if (p_intByte > 0 && p_intByte <= 26)//Single Chars
            {
                return alphabets[p_intByte - 1].ToString();
            }
            //Double Chars
            else if (p_intByte > 26 && p_intByte <= 700)
            {
                // Example: 52 gives quotient floor(51/26)=1 ('A') and modulus 0, which becomes 26
                // ('Z'), so "AZ".
                intTempQuotient = Convert.ToInt32(Math.Floor((p_intByte - 1) / 26d));
                intTempModulus = p_intByte % 26;
                // Multiples of 26 end in 'Z', so a zero remainder maps to index 26, not 0.
                if (intTempModulus == 0) intTempModulus = 26;
                return alphabets[intTempQuotient - 1] + alphabets[intTempModulus - 1].ToString();
            }
            return Na;
        }

        public static int Asc(this string p_strChar)
        {
            if (p_strChar != null && p_strChar.Length == 1)
            {
                // A single character outside A–Z gives IndexOf -1, so the result is 0.
                return alphabets.IndexOf(p_strChar, StringComparison.CurrentCultureIgnoreCase) + 1;
            }
            if (p_strChar != null && p_strChar.Length == 2)
            {
                var firstChar = alphabets.IndexOf((p_strChar[0]).ToString(), StringComparison.CurrentCultureIgnoreCase) + 1;
                var secondChar = alphabets.IndexOf((p_strChar[1]).ToString(), StringComparison.CurrentCultureIgnoreCase) + 1;
                // Example: "AB" gives 1*26+2=28.
                return firstChar * 26 + secondChar;
            }
            // Null, empty and longer strings all return -1.
            return -1;
        }
    }
}
