using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class StringHelperTests
    {
        [Theory]
        [InlineData("添加字幕", 4)]
        [InlineData("Hello!", 3)]
        [InlineData("第1集 Pilot", 5.5)]
        [InlineData("", 0)]
        public void TextLengthCountsCjkAsOneAndOthersAsHalf(string text, double length)
        {
            Assert.Equal(length, StringHelper.Text_Length(text));
        }
    }
}
