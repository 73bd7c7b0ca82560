/*
 * Wraps one store add-on for display in the payment window. It holds the title and formatted price
 * as strings, a Visibility flag for the best-offer badge, and the StoreProduct itself, which
 * BuyCommand passes to the purchase call through SelectAddOn.
 */
using System.Windows;
using Windows.Services.Store;
using VideoEditor.EasyPay.Infrastructure;

namespace VideoEditor.EasyPay.Model.Microsoft
{
    public class MicrosoftProductModel: BindableBase
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set { UpdateProper(ref _title, value); }
        }

        private string _price;

        public string Price
        {
            get { return _price; }
            set { UpdateProper(ref _price, value); }
        }

        /// <summary>
        /// Starts Collapsed, so only the item that MSPaymentViewModel sets to Visible shows the
        /// badge.
        /// </summary>
        private Visibility _isBest = Visibility.Collapsed;

        public Visibility IsBest
        {
            get { return _isBest; }
            set { UpdateProper(ref _isBest, value); }
        }

        
        private StoreProduct _productObj;

        public StoreProduct ProductObj
        {
            get { return _productObj; }
           set { UpdateProper(ref _productObj, value); }
        }

    }
}
