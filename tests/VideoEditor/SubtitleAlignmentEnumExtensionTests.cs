/*
 * Checks that GetAlign gives each alignment its numeric-keypad position: 7 to 9 across the top, 4
 * to 6 across the middle and 1 to 3 across the bottom, left to right. Also checks that
 * GetSubtitleAlignmentEnums returns every value.
 */
using System;
using VideoEditor.Helper;
using VideoEditor.Models;
using Xunit;

namespace VideoEditor.Tests.VideoEditor
{
    public class SubtitleAlignmentEnumExtensionTests
    {
        // Names rather than enum values: xunit discovery here drops theory rows holding this enum.
        [Theory]
        [InlineData(nameof(SubtitleAlignmentEnum.LeftAndTop), 7)]
        [InlineData(nameof(SubtitleAlignmentEnum.CenterAndTop), 8)]
        [InlineData(nameof(SubtitleAlignmentEnum.RightAndTop), 9)]
        [InlineData(nameof(SubtitleAlignmentEnum.LeftAndCenter), 4)]
        [InlineData(nameof(SubtitleAlignmentEnum.CenterAndMiddler), 5)]
        [InlineData(nameof(SubtitleAlignmentEnum.RightAndMiddler), 6)]
        [InlineData(nameof(SubtitleAlignmentEnum.LeftAndBottom), 1)]
        [InlineData(nameof(SubtitleAlignmentEnum.CenterAndBottom), 2)]
        [InlineData(nameof(SubtitleAlignmentEnum.RightAndBoottm), 3)]
        [InlineData("42", 2)]
        public void AlignFollowsTheKeypad(string alignment, int align)
        {
            // Enum.Parse accepts the numeric string "42" as an undefined value, and GetAlign falls
            // back to 2, bottom centre.
            Assert.Equal(align, SubtitleAlignmentEnumExtension.GetAlign(Enum.Parse<SubtitleAlignmentEnum>(alignment)));
        }

        [Fact]
        public void ListStartsWithBottomCentreInDeclarationOrder()
        {
            // Enum.GetValues orders by underlying value, so together with the next check this
            // requires CenterAndBottom to hold the lowest value.
            Assert.Equal(Enum.GetValues<SubtitleAlignmentEnum>(), SubtitleAlignmentEnumExtension.GetSubtitleAlignmentEnums());
            Assert.Equal(SubtitleAlignmentEnum.CenterAndBottom, SubtitleAlignmentEnumExtension.GetSubtitleAlignmentEnums()[0]);
        }
    }
}
