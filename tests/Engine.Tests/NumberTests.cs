/*
 * Fixes NumberUtil's numeric behaviour: rounding, flooring, parsing grouped text, money
 * conversions that treat long values as hundredths, five-cent rounding, percentages and spelling
 * amounts in words.
 */
using System.Text.RegularExpressions;
using Engine;
using Xunit;

namespace Engine.Tests
{
    public class NumberTests
    {
        [Fact]
        public void RoundingAndParsing()
        {
            // Midpoints round away from zero: 2.345 becomes 2.35 and -2.345 becomes -2.35.
            // Rounding half to even would give 2.34.
            Assert.Equal(2.35m, NumberUtil.Round(2.345m, 2));
            Assert.Equal(-2.35m, NumberUtil.Round(-2.345m, 2));
            Assert.Equal("1,234.50", NumberUtil.ToDecimalPlace(1234.5m, 2));
            // Floor goes toward negative infinity, so -1.231 becomes -1.24, not -1.23.
            Assert.Equal(1.23, NumberUtil.Floor(1.239, 2));
            Assert.Equal(-1.24, NumberUtil.Floor(-1.231, 2));
            Assert.Equal(3d, NumberUtil.Floor(3, 2));
            Assert.True(NumberUtil.CheckHaveDecimal(1.5m));
            Assert.False(NumberUtil.CheckHaveDecimal(2.0m));
            Assert.Equal(42, NumberUtil.ConvertInteger("42"));
            // Text with thousands separators parses. The decimal overload rounds 1234.6 up to 1235
            // instead of truncating it.
            Assert.Equal(1234L, NumberUtil.ConvertLong("1,234"));
            Assert.Equal(1235L, NumberUtil.ConvertLong(1234.6m));
            Assert.Equal(12.5m, NumberUtil.ConvertDecimal("12.5"));
        }

        [Fact]
        public void Floor_KeepsValuesWithinTheGivenPlaces_AndFloorsLongerOnes()
        {
            // 1.25 at one place floors to 1.2. At three places it already fits and comes back
            // unchanged.
            Assert.Equal(1.2, NumberUtil.Floor(1.25, 1));
            Assert.Equal(1.25, NumberUtil.Floor(1.25, 3));
        }

        [Theory]
        [InlineData("1.22", "1.20", "-0.02")]
        [InlineData("1.23", "1.25", "0.02")]
        [InlineData("1.26", "1.25", "-0.01")]
        [InlineData("1.28", "1.30", "0.02")]
        [InlineData("-1.22", "-1.20", "0.02")]
        [InlineData("-1.23", "-1.25", "-0.02")]
        [InlineData("-1.26", "-1.25", "0.01")]
        [InlineData("-1.28", "-1.30", "-0.02")]
        public void TwoPlaceDecimalRounding_SnapsToFiveCents(string amount, string rounded, string adjustment)
        {
            // Amounts snap to the nearest multiple of 0.05, so 1.22 goes down to 1.20 and 1.23 up
            // to 1.25, and negatives mirror this. roundValue is the rounded amount minus the
            // original, for example 1.20 - 1.22 = -0.02.
            Assert.Equal(decimal.Parse(rounded), NumberUtil.TwoPlaceDecimalRounding(decimal.Parse(amount), out decimal roundValue));
            Assert.Equal(decimal.Parse(adjustment), roundValue);
        }

        [Fact]
        public void Money()
        {
            // Longs and decimals count hundredths, so 12345 is 123.45, and thousands are grouped
            // with commas. Null text shows ---. ConvertToMoneyInputLong turns 123456 into 1235,
            // which is 1234.56 rounded to a whole number.
            Assert.Equal("123.45", NumberUtil.ConvertToMoney(12345L));
            Assert.Equal("1,234.56", NumberUtil.ConvertToMoney("123456"));
            Assert.Equal("---", NumberUtil.ConvertToMoney((string?)null!));
            Assert.Equal("123.45", NumberUtil.ConvertToMoney(12345m));
            Assert.Equal(123.45m, NumberUtil.ConvertToMoneyInput(12345L));
            Assert.Equal(1234.56m, NumberUtil.ConvertToMoneyInput(123456m));
            Assert.Equal(1235L, NumberUtil.ConvertToMoneyInputLong(123456L));

            // ToLong converts to hundredths. The third decimal place does not carry: 1.005 is
            // 100.5 hundredths, which becomes 100.
            Assert.Equal(123L, 1.23m.ToLong());
            Assert.Equal(100L, 1.005m.ToLong());
            // The Big variants use four decimal places, so 1.2345 is 12345 and 1234567 is
            // 123.4567.
            Assert.Equal(12345L, 1.2345m.ToBigLong());
            Assert.Equal(123.45m, 12345L.ToDecimal());
            Assert.Equal(123.4567m, 1234567L.ToBigDecimal());
            Assert.Equal(123.45f, 12345L.ToFloat());
            Assert.Equal("1,234.56", 123456L.ToMoney());
        }

        [Fact]
        public void CalculateWinLosePercent_WithAZeroDivisorIsZero()
        {
            // The result is the first value over the second times 100, to two places, so 1 of 3
            // gives 33.33. A zero divisor returns 0 instead of throwing.
            Assert.Equal(25.00m, NumberUtil.CalculateWinLosePercent("50", "200"));
            Assert.Equal(33.33m, NumberUtil.CalculateWinLosePercent(1L, 3L));
            Assert.Equal(0m, NumberUtil.CalculateWinLosePercent("5", "0"));
        }

        [Fact]
        public void NumberToWords_SpellsWholeAndCents()
        {
            // Cents come from the first two decimal places, so 12.345 reads as thirty-four cents.
            Assert.Equal("forty-two only", NumberUtil.NumberToWords(42m));
            Assert.Equal("twelve and cents thirty-four only", NumberUtil.NumberToWords(12.345m));
            // Runs of spaces are collapsed before comparing, so only the words and their order are
            // checked.
            Assert.Equal("one million two hundred thirty-four thousand five hundred sixty-seven only",
                Regex.Replace(NumberUtil.NumberToWords(1234567m), " +", " "));
        }
    }
}
