// Stands in for the fiscal-code package the leave-of-absence page imports: the Italian fiscal code
// (codice fiscale) check, format and check character.
namespace Evbetra.FiscalCode
{
    public static class FiscalCodeUtil
    {
        const string Months = "ABCDEHLMPRST";
        // Letters that replace digits in codes changed for homocodes (omocodia).
        const string DigitLetters = "LMNPQRSTUV";
        static readonly int[] DigitPositions = { 6, 7, 9, 10, 12, 13, 14 };
        // Values of 0-9 / A-Z in the odd (1st, 3rd, ...) positions; even positions count 0-9 and A-Z as 0-25.
        static readonly int[] OddValues = { 1, 0, 5, 7, 9, 13, 15, 17, 19, 21, 2, 4, 18, 20, 11, 3, 6, 8, 12, 14, 16, 10, 22, 25, 24, 23 };

        public static bool IsValid(string code)
        {
            if (code == null || code.Length != 16)
                return false;
            var plain = code.ToCharArray();
            for (var i = 0; i < 16; i++)
            {
                var c = code[i];
                if (Array.IndexOf(DigitPositions, i) < 0)
                {
                    if (!char.IsAsciiLetterUpper(c))
                        return false;
                }
                else if (!char.IsAsciiDigit(c))
                {
                    var digit = DigitLetters.IndexOf(c);
                    if (digit < 0)
                        return false;
                    plain[i] = (char)('0' + digit);
                }
            }
            var day = (plain[9] - '0') * 10 + plain[10] - '0';
            if (Months.IndexOf(plain[8]) < 0 || day < 1 || (day > 31 && day < 41) || day > 71)
                return false;

            var sum = 0;
            for (var i = 0; i < 15; i++)
            {
                var value = char.IsAsciiDigit(code[i]) ? code[i] - '0' : code[i] - 'A';
                sum += i % 2 == 0 ? OddValues[value] : value;
            }
            return code[15] == 'A' + sum % 26;
        }
    }
}
