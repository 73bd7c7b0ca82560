/*
 * "第1集 Pilot" measures 5.5: two CJK characters at 1 each plus seven others at half each.
 */
using VideoEditor.Helper;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class StringHelperTests
    {
        [Theory]
        [InlineData("第1集 Pilot", 5.5)]
        public void TextLengthCountsCjkAsOneAndOthersAsHalf(string text, double length)
        {
            Assert.Equal(length, StringHelper.Text_Length(text));
        }
    }
}
