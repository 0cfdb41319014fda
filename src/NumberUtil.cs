/*
 * Converts, rounds and formats numbers, centred on money held as long integers counting
 * hundredths. ConvertToMoney and the long extensions divide by 100 (10000 for the Big variants)
 * and format with N2, while ToLong and ToBigLong multiply back. The class also computes
 * percentages, spells amounts in English words and rounds amounts to steps of 0.05. Parsing and N
 * formatting follow the current culture, and ConvertLong removes only commas from grouped text.
 */
using System;

namespace Engine
{
    public class NumberUtil
    {
        /// <summary>
        /// N2 groups thousands and keeps two decimals, so 1234.5 formats as 1,234.50 under comma
        /// grouping.
        /// </summary>
        public static string CurrencyFormat = "N2";
        public static string QuantityFormat = "N0";

        public static decimal Round(decimal value, int decimalPlace)
        {
            // AwayFromZero sends midpoints outward: 2.345 at two places gives 2.35 and -2.345
            // gives -2.35, where the default banker's rounding would give 2.34.
            return Math.Round(value, decimalPlace, MidpointRounding.AwayFromZero);
        }

        public static string ToDecimalPlace(decimal value, int decimalPlace)
        {
            // Builds a format such as N1, so (1234.567, 1) gives "1,234.6" under comma grouping.
            return value.ToString(String.Format("N{0}", decimalPlace.ToString()));
        }

        public static int ConvertInteger(string value)
        {
            // Int32.Parse throws on null, empty, out-of-range or comma-grouped text.
            return Int32.Parse(value);
        }

        public static long ConvertLong(string value)
        {
            // Commas are stripped first, so "1,234,567" parses as 1234567.
            return Int64.Parse(value.Replace(",", String.Empty));
        }

        public static long ConvertLong(decimal value)
        {
            // Formatting with N0 rounds to a whole number before parsing, so 1234.6 becomes
            // "1,235" and then 1235.
            return Int64.Parse(value.ToString("N0").Replace(",", String.Empty));
        }

        public static decimal ConvertDecimal(string value)
        {
            return Decimal.Parse(value);
        }

        public static string ConvertToMoney(long value)
        {
            // Hundredths to display text: 123456 gives "1,234.56".
            return ((decimal)value / 100).ToString("N2");
        }

        public static string ConvertToMoney(string value)
        {
            // A null input yields the placeholder "---" instead of reaching Decimal.Parse.
            if (value == null)
                return "---";

            decimal ori = ConvertDecimal(value);
            return (ori / 100).ToString("N2");
        }

        public static string ConvertToMoney(decimal value)
        {
            return (value / 100).ToString("N2");
        }

        public static decimal ConvertToMoneyInput(long value)
        {
            // The N2 round trip rounds to two places: 12345 gives 123.45, and Decimal.Parse's
            // default Number style accepts the grouping commas that N2 inserts.
            return ConvertDecimal(((decimal)value / 100).ToString("N2"));
        }

        public static decimal ConvertToMoneyInput(decimal value)
        {
            return ConvertDecimal((value / 100).ToString("N2"));
        }

        public static long ConvertToMoneyInputLong(long value)
        {
            // N0 rounds the unit amount to a whole number, so 12370 becomes 123.7, then "124",
            // then 124.
            return ConvertLong(((decimal)value / 100).ToString("N0"));
        }

        public static decimal CalculateWinLosePercent(string value1, string value2)
        {
            decimal ori = ConvertDecimal(value1);
            decimal net = ConvertDecimal(value2);
            // Returns value1 as a percentage of value2 to two places, e.g. "50" and "200" give
            // 25.00; a zero divisor returns 0 instead of throwing.
            return net == 0 ? Decimal.Zero : Round(ori / net * 100, 2);
        }

        public static decimal CalculateWinLosePercent(long value1, long value2)
        {
            decimal ori = ConvertDecimal(value1.ToString());
            decimal net = ConvertDecimal(value2.ToString());
            return net == 0 ? Decimal.Zero : Round(ori / net * 100, 2);
        }

        /// <summary>
        /// Values with decimals or fewer fraction digits come back unchanged. Longer ones are floored at
        /// the given number of places. The check looks for '.' in the text, so a culture that uses
        /// a comma decimal returns at the first check.
        /// </summary>
        public static double Floor(double d, int decimals)
        {
            if (!d.ToString().Contains("."))
            {
                return d;
            }

            if (d.ToString().Split(".")[1].Length <= decimals)
            {
                return d;
            }

            return Math.Floor(d * Math.Pow(10, decimals)) / Math.Pow(10, decimals);
        }

        public static string NumberToWords(decimal doubleNumber)
        {
            // Math.Floor keeps the whole part, and the fractional part is scaled to hundredths:
            // 7.5 gives "seven and cents fifty only".
            var beforeFloatingPoint = (int)Math.Floor(doubleNumber);

            string beforeFloatingPointWord = NumberToWords(beforeFloatingPoint) ?? "";

            // The int cast truncates, so digits beyond the second decimal are dropped (7.559 gives
            // 55 cents), and zero cents returns an empty string, which omits the "and cents"
            // phrase: 7.00 gives "seven only".
            var afterFloatingPointWord = SmallNumberToWord((int)((doubleNumber - beforeFloatingPoint) * 100), "") ?? "";

            return beforeFloatingPointWord + (afterFloatingPointWord == "" ? "" : $" and cents {afterFloatingPointWord}") + " only";
        }

        public static bool CheckHaveDecimal(decimal value)
        {
            // Truncate cuts toward zero, so negative values with a fraction, such as -1.5, also
            // report true.
            decimal i = Math.Truncate(value);
            decimal f = value - i;

            return f != Decimal.Zero;
        }

        /// <summary>
        /// Peels off billions, millions, thousands and hundreds in turn, spelling each count by
        /// recursion, and passes the remainder below 100 to SmallNumberToWord together with the
        /// words built so far.
        /// </summary>
        private static string NumberToWords(int number)
        {
            string words = "";

            if (number == 0)
                return "zero";

            if (number < 0)
                return "minus " + NumberToWords(Math.Abs(number));

            if ((number / 1000000000) > 0)
            {
                words += NumberToWords(number / 1000000000) + " billion ";
                number %= 1000000000;
            }
            if ((number / 1000000) > 0)
            {
                words += NumberToWords(number / 1000000) + " million ";
                number %= 1000000;
            }
            if ((number / 1000) > 0)
            {
                words += NumberToWords(number / 1000) + " thousand ";
                number %= 1000;
            }
            if ((number / 100) > 0)
            {
                words += NumberToWords(number / 100) + " hundred ";
                number %= 100;
            }

            return SmallNumberToWord(number, words);
        }

        private static string SmallNumberToWord(int number, string words)
        {
            // Zero or a negative remainder adds nothing and returns the words unchanged.
            if (number <= 0)
                return words;

            if (words != "")
                words += " ";

            var unitsMap = new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
            var tensMap = new[] { "zero", "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

            // Callers pass values below 100, which keeps number / 10 within tensMap; 42 gives
            // "forty-two" and 40 gives "forty".
            if (number < 20)
                words += unitsMap[number];
            else
            {
                words += tensMap[number / 10];
                if ((number % 10) > 0)
                    words += "-" + unitsMap[number % 10];
            }
            return words;
        }

        /// <summary>
        /// Rounds to two places and then moves the hundredths digit to a 0.05 step, returning the
        /// adjusted amount and the adjustment through roundValue. For a positive amount, hundredths
        /// of 0.00–0.02 go down to 0, 0.03–0.07 go to 0.05, and 0.08–0.09 go up to the next tenth:
        /// 12.34 becomes 12.35 (roundValue 0.01), 12.37 becomes 12.35 (-0.02), and 12.38 becomes
        /// 12.40 (0.02). Negative amounts mirror this, so -12.38 becomes -12.40.
        /// </summary>
        public static decimal TwoPlaceDecimalRounding(decimal amount, out decimal roundValue)
        {
            //Declarations
            decimal firstTwoPlaces;
            decimal secondFloatValue;

            decimal fAmount = 0;
            roundValue = 0;

            // Math.Round on a decimal with no mode uses banker's rounding, so 1.345 becomes 1.34.
            fAmount = Math.Round(amount, 2);
            // Truncating toward zero gives secondFloatValue the same sign as the amount, which
            // selects the mirrored negative branch below.
            firstTwoPlaces = Math.Truncate(10 * fAmount) / 10;
            secondFloatValue = fAmount - firstTwoPlaces;
            if (secondFloatValue < 0)
            {
                if (secondFloatValue < -0.05m)
                {
                    if (secondFloatValue < -0.07m)
                    {
                        roundValue = -0.1m - secondFloatValue;
                    }
                    else
                    {
                        roundValue = -0.05m - secondFloatValue;
                    }
                }
                else
                {
                    if (secondFloatValue < -0.02m)
                    {
                        roundValue = -0.05m - secondFloatValue;
                    }
                    else
                    {
                        roundValue = 0 - secondFloatValue;
                    }
                }
            }
            else
            {
                if (secondFloatValue > 0.05m)
                {
                    if (secondFloatValue > 0.07m)
                    {
                        roundValue = 0.1m - secondFloatValue;
                    }
                    else
                    {
                        roundValue = 0.05m - secondFloatValue;
                    }
                }
                else
                {
                    if (secondFloatValue > 0.02m)
                    {
                        roundValue = 0.05m - secondFloatValue;
                    }
                    else
                    {
                        roundValue = 0 - secondFloatValue;
                    }
                }
            }

            return fAmount + roundValue;
        }
    }

    /// <summary>
    /// Converts decimal amounts to fixed-point longs, the inverse of LongExtension's ToDecimal and
    /// ToBigDecimal.
    /// </summary>
    public static class DecimalExtension
    {
        public static long ToLong(this decimal number)
        {
            // Convert.ToInt64 rounds a decimal to the nearest integer with midpoints to even, so
            // 1.005 becomes 100 and 1.015 becomes 102.
            return Convert.ToInt64(number * 100);
        }

        public static long ToBigLong(this decimal number)
        {
            // Four implied decimal places, the counterpart of ToBigDecimal.
            return Convert.ToInt64(number * 10000);
        }
    }

    public static class LongExtension
    {
        public static decimal ToDecimal(this long number)
        {
            // Goes through double, then rounds to two places away from zero: 12345 gives 123.45.
            return Convert.ToDecimal(Math.Round(Convert.ToDouble(number) / 100, 2, MidpointRounding.AwayFromZero));
        }

        public static decimal ToBigDecimal(this long number)
        {
            // Same as ToDecimal but with four implied decimal places: 12345 gives 1.2345.
            return Convert.ToDecimal(Math.Round(Convert.ToDouble(number) / 10000, 4, MidpointRounding.AwayFromZero));
        }

        public static float ToFloat(this long number)
        {
            return Convert.ToSingle(number) / 100;
        }

        public static string ToMoney(this long number)
        {
            // Same result shape as ConvertToMoney(long), but computed through double instead of
            // decimal.
            return (Convert.ToDouble(number) / 100).ToString("N2");
        }
    }
}
