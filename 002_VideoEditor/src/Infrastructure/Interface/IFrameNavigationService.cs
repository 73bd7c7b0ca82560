using GalaSoft.MvvmLight.Views;

namespace VideoEditor.Infrastructure.Interface
{
    /// <summary>
    /// Adds a read-only Parameter to MVVM Light's navigation contract.
    /// </summary>
    public interface IFrameNavigationService : INavigationService
    {
        object Parameter { get; }
    }
}
