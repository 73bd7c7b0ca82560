using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class CustomTimeSpanAttributTests
    {
        [Theory]
        [InlineData("00:01:30", true)]
        [InlineData("1.02:03:04", true)]
        [InlineData("01:75:00", false)]
        [InlineData("一分钟", false)]
        [InlineData(null, false)]
        public void AcceptsWhatTimeSpanParses(string value, bool valid)
        {
            Assert.Equal(valid, new CustomTimeSpanAttribut().IsValid(value));
        }
    }
}
