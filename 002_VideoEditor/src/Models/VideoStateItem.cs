/*
 * An item of EditVideoViewModel.VideoList; nothing uses a member of it yet.
 */
namespace VideoEditor.Models
{
    public class VideoStateItem
    {
    }
}
