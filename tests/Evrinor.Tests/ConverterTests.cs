/*
 * Checks that CurrencyConverter shows a decimal amount with a comma and two decimals even under
 * the invariant culture, and reads such text back to a decimal, sign included.
 */
using System.Globalization;
using Evrinor.Core.Converters;
using Xunit;

namespace Evrinor.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void AnAmountIsShownWithTwoDecimalsAndReadBackWithItsSign()
        {
            var converter = new CurrencyConverter();

            Assert.Equal("10,00", converter.Convert(10m, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("-12,50", converter.Convert(-12.5m, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(-12.5m, converter.ConvertBack("-12,50", typeof(decimal), null, CultureInfo.InvariantCulture));
            // Text without a comma is expected to come back as hundredths: "5" gives 0.05, not 5.
            Assert.Equal(0.05m, converter.ConvertBack("5", typeof(decimal), null, CultureInfo.InvariantCulture));
        }
    }
}
