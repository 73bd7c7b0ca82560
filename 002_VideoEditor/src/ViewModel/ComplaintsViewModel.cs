/*
 * Registered with the view model locator; nothing uses a member of it yet.
 */
using GalaSoft.MvvmLight;

namespace VideoEditor.ViewModel
{
    public class ComplaintsViewModel : ViewModelBase
    {
    }
}
