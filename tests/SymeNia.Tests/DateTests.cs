using System;
using Xunit;

namespace SymeNia.Tests
{
    public class DateTests
    {
        [Fact]
        public void ConvertsBetweenPersianAndGregorianDates()
        {
            Assert.Equal(new DateTime(2024, 3, 20), Utilities.ConvertToMiladiText("1403/01/01").Date);
            Assert.Equal("1403/01/01 08:05:03", new DateTime(2024, 3, 20, 8, 5, 3).ConvertToShamsiText());

            Assert.Equal(new DateTime(2024, 3, 20, 8, 5, 3), Utilities.ConvertToMiladiWithTimeText("1403/01/01 08:05:03"));
            // The DateTime's fields are read as a Persian date, and the milliseconds are kept.
            Assert.Equal(new DateTime(2024, 3, 20, 8, 5, 3, 250), new DateTime(1403, 1, 1, 8, 5, 3, 250).ConvertToMiladi());

            // Each part is padded to two digits.
            Assert.Equal("1403/01/01 08:05:03", Utilities.DateWithTimeFormated("1403/1/1 8:5:3"));

            // 1403 has a 30th day in its last month, but 1402 does not.
            Assert.True(Utilities.IsDatePersia("1403/12/30"));
            Assert.False(Utilities.IsDatePersia("1402/12/30"));
        }
    }
}
