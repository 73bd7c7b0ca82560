/*
 * Backs the retention view shown when the purchase window closes without a purchase: going back
 * closes it with a true dialog result, which reopens the purchase window; leaving closes it with
 * false.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace VideoEditor.Pay.ViewModel
{
    public class RetainViewModel : ViewModelBase
    {
        public RelayCommand<Window> BackCommand { get; } = new RelayCommand<Window>(w => w.DialogResult = true);

        public RelayCommand<Window> LeaveCommand { get; } = new RelayCommand<Window>(w => w.DialogResult = false);
    }
}
