/*
 * Connects a desktop app to the Windows Store: it picks a signed-in user, builds a StoreContext
 * bound to the main window, and exposes premium status, expiry text and a display name.
 * GetUserInfo drives the flow: it refreshes the add-on catalogue and licences, then reads the
 * user's name once and caches it. BuyNow starts a purchase of a catalogue product and shows the
 * resulting status in a modal dialog. All members share _StoreContext, so MSPay_Init must have
 * finished before the licence or purchase methods run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using VideoEditor.EasyPay.Model;
using VideoEditor.EasyPay.Model.Microsoft;
using VideoEditor.EasyPay.View;
using Windows.Foundation;
using Windows.Services.Store;
using Windows.System;
using WinRT;

namespace VideoEditor.EasyPay.Helper.Microsoft
{
    [System.ComponentModel.Composition.Export(typeof(MSStoreHelper))]
    public class MSStoreHelper
    {
        public User? CurrentUser { get; set; }
        public string LocalUserDisplayName { get; set; }
        public bool IsVIP { get; set; }
        public string ExpirationDate { get; set; }
        public StoreContext _StoreContext { get; set; }
        public MSStoreHelper()
        {
            // Outside that environment nothing is set, leaving _StoreContext null. MSPay_Init is
            // async void, so the constructor returns at its first await, before the context
            // exists.
            if (EnvironmentHelper.IsUWPEnvironment) { MSPay_Init(); }
        }

        public async void MSPay_Init()
        {
            //for get User
            var users = await User.FindAllAsync();

            // Keeps the first user whose status is anything but Unauthenticated; if none
            // qualifies, CurrentUser stays null.
            foreach (var user in users.ToArray())
            {
                var authenticationStatus = user.AuthenticationStatus;
                if (authenticationStatus != UserAuthenticationStatus.Unauthenticated)
                {
                    // pick one user with an authentication state not set to Unauthenticated
                    CurrentUser = user;
                    break;
                }
            }
            // next, retrieve the Store context for the user
            _StoreContext = StoreContext.GetForUser(CurrentUser);
            // The StoreContext is queried for the COM interface so Store dialogs get the app's main
            // window as owner, since a desktop process has no core window for them to attach to.
            IInitializeWithWindow _iInitializeWithWindow = _StoreContext.As<IInitializeWithWindow>();
            _iInitializeWithWindow.Initialize(Process.GetCurrentProcess().MainWindowHandle);

        }
        public async Task<UserInfo> GetUserInfo()
        {
            await UserAddOnsLicenseCheck();
            // The name is fetched only while unset, so later calls reuse the cached value; with no
            // user it stays as it was.
            if (CurrentUser != null && string.IsNullOrEmpty(LocalUserDisplayName))
            {
                var displayName = (await CurrentUser.GetPropertyAsync(KnownUserProperties.DisplayName));
                LocalUserDisplayName = (string)displayName;

                // When the display name is empty, falls back to the first and last names joined by
                // two spaces.
                if (string.IsNullOrEmpty(LocalUserDisplayName))
                    LocalUserDisplayName = await CurrentUser.GetPropertyAsync(KnownUserProperties.FirstName) as string + "  " + await CurrentUser.GetPropertyAsync(KnownUserProperties.LastName) as string;
            }

            return new UserInfo
            {
                Username = LocalUserDisplayName,
                IsVIP = IsVIP,
                ExpirationDate = this.ExpirationDate,
            };

        }
        /// <summary>
        /// Keyed by Store ID; entries are only added, never replaced or removed, so a product keeps
        /// the object from its first query.
        /// </summary>
        public Dictionary<string,StoreProduct> MSAddOns { get; set; }=new Dictionary<string, StoreProduct>();
        public async Task InitAddOns()
        {
            // Specify the kinds of add-ons to retrieve. 
            var AddOnTypes = new List<string> { "Durable", "Consumable", "Subscription" };

            // Returns the app's add-ons of the three listed kinds.
            StoreProductQueryResult aQueryResult = await _StoreContext.GetAssociatedStoreProductsAsync(AddOnTypes);

            foreach (KeyValuePair<string, StoreProduct> item in aQueryResult.Products)
            {
                var key = item.Key;               
                if(!MSAddOns.ContainsKey(key)) { MSAddOns.Add(key, item.Value); }
            }
        }
        public async Task UserAddOnsLicenseCheck()
        {
            // Runs outside the try, so catalogue errors reach the caller, while licence errors
            // below only clear premium status.
            await InitAddOns();        
            try
            {
                var AddOnLicenses = (await _StoreContext.GetAppLicenseAsync()).AddOnLicenses;
                // Null licences are dropped and the rest sorted newest expiry first; only that
                // first licence decides the result. Example: if the latest-expiring licence is
                // inactive while an older one is active, the user is still not premium.
                var keyValuePairs = AddOnLicenses.Where(v => v.Value != null).OrderByDescending(x => x.Value.ExpirationDate.DateTime);

                if (keyValuePairs.Any())
                {                    
                    if (keyValuePairs.First().Value.IsActive)
                    {
                        // Compares against midnight today, so a licence expiring at any time later
                        // today still counts.
                        if (keyValuePairs.First().Value.ExpirationDate.DateTime >= DateTime.Today)
                        {
                            this.IsVIP = true;
                            this.ExpirationDate= keyValuePairs.First().Value.ExpirationDate.DateTime.ToString("yyyy.MM.dd");
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {                
            }

            // Reached when there are no licences, the latest is inactive or expired, or anything
            // threw; ExpirationDate keeps its previous value.
            this.IsVIP = false;
        }

        public async Task BuyNow(MicrosoftProductModel _StoreProduct)
        {
            // Premium users are not offered another purchase; the call returns without a dialog.
            if (IsVIP) { return;}
            IInitializeWithWindow _iInitializeWithWindow = _StoreContext.As<IInitializeWithWindow>();
            // Binds the current main window as owner of the purchase dialog before each request.
            _iInitializeWithWindow.Initialize(Process.GetCurrentProcess().MainWindowHandle);
            // A missing product or store object ends the call quietly, without a dialog.
            if (_StoreProduct?.ProductObj == null) { return; }
            var storePurchaseResult = await _StoreProduct.ProductObj.RequestPurchaseAsync();

            var _value = String.Empty;
            // The status is shown by its enum name; any status not listed throws instead of
            // showing a dialog.
            switch (storePurchaseResult.Status)
            {
                case StorePurchaseStatus.Succeeded:
                    _value = "Succeeded";
                    break;
                case StorePurchaseStatus.AlreadyPurchased:
                    _value = "AlreadyPurchased";
                    break;
                case StorePurchaseStatus.NotPurchased:
                    _value = "NotPurchased";
                    break;
                case StorePurchaseStatus.NetworkError:
                    _value = "NetworkError";
                    break;
                case StorePurchaseStatus.ServerError:
                    _value = "ServerError";
                    break;
                default:
                    throw new InvalidOperationException();
            }
            MessageBoxWindow.ShowDialog(_value, Application.Current.MainWindow, MsgBoxType.OK);

        }

        /// <summary>
        /// COM interface identified by its GUID, with IUnknown layout, through which a WinRT object
        /// is given an owner window handle.
        /// </summary>
        [ComImport]
        [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IInitializeWithWindow
        {
            void Initialize(nint hwnd);
        }

    }
}
