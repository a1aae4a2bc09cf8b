/*
 * IBAN mod-97 check for a PL account number; any exception, such as from null input or a non-digit
 * character, yields false.
 */
using System;

namespace OcrDocs
{
    public class IbanValidator
    {
        public static bool IsValidBankAccountNumber(string input)
        {
            bool result = false;

            try
            {
                // Removes every "PL" in the input, not just a leading one.
                string ibanNumber = input.Replace(" ", string.Empty).Replace("PL", "");

                if (ibanNumber.Length == 26 || ibanNumber.Length == 32)
                {
                    var checkDigits = ibanNumber.Substring(0, 2);
                    var accountNo = ibanNumber.Substring(2);

                    // 2521 is PL in IBAN letter digits (P=25, L=21), placed before the moved check
                    // digits.
                    var rearranged = accountNo + "2521" + checkDigits;
                    int res = ModString(rearranged, 97);
                    result = res == 1;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Remainder of a digit string too long for int, folded from the left: "123" mod 97 =
        /// ((1*10+2)*10+3)%97 = 26.
        /// </summary>
        private static int ModString(string x, int y)
        {
            if (x.Length == 0) return 0;
            else
            {
                string xl = x.Substring(0, x.Length - 1);
                int xlast = int.Parse(x.Substring(x.Length - 1));

                return (ModString(xl, y) * 10 + xlast) % y;
            }

        }
    }
}
