/*
 * Drives the store purchase dialog. AwakePaymentWindow copies the store helper's add-ons into
 * MSAddOns, ordered by price from highest down, marks the first as best and selected, and shows
 * MSPaymentWindow modally with this object as its DataContext. BuyCommand buys whatever
 * SelectAddOn points to and keeps MSLoading true while the purchase runs. Closing the payment
 * window raises AwakeDetainWindow, which shows a second dialog on the same view model unless
 * StopShowing is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Windows.Services.Store;
using VideoEditor.EasyPay.Helper.Microsoft;
using VideoEditor.EasyPay.Infrastructure;
using VideoEditor.EasyPay.Model.Microsoft;
using VideoEditor.EasyPay.View.Microsoft;
using System.Text.RegularExpressions;
using System.Windows;

namespace VideoEditor.EasyPay.ViewModel.Microsoft
{
    [Export]
    public class MSPaymentViewModel : ViewModelBase
    {
        [Import]
        public MSStoreHelper _MSStoreHelper { get; set; }

        public List<MicrosoftProductModel> MSAddOns { get; set; } = new List<MicrosoftProductModel>();

        public MicrosoftProductModel SelectAddOn { get; set; }

        public MSPaymentWindow _MSPaymentWindow { get; set; }

        public MSDetainWindow _MSDetainWindow { get; set; }

        private bool _MSLoading;

        public bool MSLoading
        {
            get
            {
                return _MSLoading;
            }
            set
            {
                UpdateProper(ref _MSLoading, value);
            }
        }
        private bool _stopShowing;

        public bool StopShowing
        {
            get { return _stopShowing; }
            set { UpdateProper(ref _stopShowing, value); }
        }

        #region Commands

        public RelayCommand BuyCommand { get; set; }

        protected override void InitCommands()
        {
            // This runs from the base constructor before imports are set, but the lambda reads
            // _MSStoreHelper only when executed, by which time composition has filled it.
            BuyCommand = new RelayCommand(async () => {
                MSLoading = true;
                await _MSStoreHelper.BuyNow(SelectAddOn);
                MSLoading = false;
            });
            base.InitCommands();
        }

        public void AwakePaymentWindow()
        {
            // VIP users get no window at all, and an empty add-on list also shows nothing.
            if (_MSStoreHelper.IsVIP)
            {
                return;
            }
            if (_MSStoreHelper.MSAddOns.Count > 0)
            {
                // The list is cleared first so that a second opening starts empty instead of
                // appending the same products again.
                MSAddOns.Clear();
                List<StoreProduct> storeProducts = _MSStoreHelper.MSAddOns.Values.OrderByDescending(v =>
                {
                   
                    // The sort key keeps only the digits of the base price, so a price formatted
                    // as ¥30 becomes "30" and sorts as 30. The list itself displays
                    // FormattedPrice.
                    var price = v.Price.FormattedBasePrice;
                    return Convert.ToDouble(Regex.Replace(price, @"[^\d]*", ""));
                }).ToList();
                foreach (var item in storeProducts)
                {
                    MSAddOns.Add(new MicrosoftProductModel()
                    {
                        Title = item.Title,
                        Price = item.Price.FormattedPrice,
                        ProductObj = item
                    });
                }
                // After the descending sort, index 0 is the highest-priced add-on; the Count check
                // above keeps this index valid.
                MSAddOns[0].IsBest = Visibility.Visible;
                SelectAddOn = MSAddOns[0];
                _MSPaymentWindow = new MSPaymentWindow();
                _MSPaymentWindow.DataContext = this;
                _MSPaymentWindow.Owner = Application.Current.MainWindow;
                // The handler is subscribed on each new window, so every close of the payment
                // dialog, including one after a purchase, runs the detain check.
                _MSPaymentWindow.Closing += AwakeDetainWindow;
                _MSPaymentWindow.ShowDialog();
            }
        }
        #endregion

        public void AwakeDetainWindow(object sender, CancelEventArgs e)
        {
            // StopShowing is bound through the shared DataContext, so once set it skips this
            // dialog. The Closing event is never cancelled here, so the payment window still
            // closes after the detain dialog.
            if (StopShowing)
            {
                return;
            }
            _MSDetainWindow = new MSDetainWindow();
            _MSDetainWindow.DataContext = this;
            _MSDetainWindow.Owner = Application.Current.MainWindow;
            _MSDetainWindow.ShowDialog();
        }
    }
}
