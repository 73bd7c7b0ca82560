/*
 * Checks that CustomTimeSpanAttribut accepts 00:01:30 and rejects 01:75:00, whose 75 minutes
 * cannot be parsed.
 */
using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class CustomTimeSpanAttributTests
    {
        [Theory]
        [InlineData("00:01:30", true)]
        [InlineData("01:75:00", false)]
        public void AcceptsWhatTimeSpanParses(string value, bool valid)
        {
            Assert.Equal(valid, new CustomTimeSpanAttribut().IsValid(value));
        }
    }
}
