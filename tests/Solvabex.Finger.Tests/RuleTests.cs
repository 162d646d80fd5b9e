using System;
using Solvabex.Finger.Extensions;
using Solvabex.Finger.Models;
using Xunit;

namespace Solvabex.Finger.Tests
{
    public class RuleTests
    {
        [Fact]
        public void WorkDateAndTimeComeFromFullDatetimeOrTheSeparateFields()
        {
            InOutLog stShine = new InOutLog() { FullDatetime = new DateTime(2026, 3, 4, 7, 5, 0), Year = 2000, Month = 1, Day = 1 };
            InOutLog tm88 = new InOutLog() { Year = 2026, Month = 11, Day = 9, Hour = 17, Minute = 30 };
            Assert.Equal("20260304", stShine.GetDate);
            Assert.Equal("0705", stShine.GetTime);
            Assert.Equal("20261109", tm88.GetDate);
            Assert.Equal("1730", tm88.GetTime);
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("0", false)]
        [InlineData("true", true)]
        [InlineData("yes", false)]
        public void ConfigFlagsReadAsBooleans(string value, bool expected)
        {
            Assert.Equal(expected, value.ToBoolean());
        }
    }
}
