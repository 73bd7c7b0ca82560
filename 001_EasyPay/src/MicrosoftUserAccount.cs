/*
 * Connects the membership account to the Microsoft Store for the signed-in local Windows user.
 * Login finds a locally authenticated local user and builds a StoreContext for that user. It then
 * sets membership from the add-on licence with the latest expiry. Listing add-ons and purchasing
 * both use that context, so a login must run first; listing starts one itself when the context is
 * still null. Each add-on's extended JSON supplies its list price and billing period, and the
 * period is turned into a month count. Purchases first bind the store dialog to the process's main
 * window, then report the outcome with the price in hundredths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using Windows.Data.Json;
using Windows.Services.Store;
using Windows.System;
using WinRT;

namespace EasyPay
{
    public class MicrosoftUserAccount : BaseUserAccount
    {
        internal MicrosoftUserAccount()
        {
        }

        private User microsoftUser { get; set; }

        /// <summary>
        /// Null until GetUserLogin runs; listing, AssociationWindow and DoPurchase all read it.
        /// </summary>
        private StoreContext microsoftStoreContext { get; set; }

        public override UserAccountType AccountType => UserAccountType.Mircosoft;

        /// <summary>
        /// Moves the privilege status from Loading to Fail or Suc, and returns false when login
        /// fails or the store returns no add-ons.
        /// </summary>
        async Task<bool> DoGetAllPrivilegeItem()
        {
            CurrentLPrivilegeStatus = PrivilegeStatus.Loading;
            if (microsoftStoreContext == null)
            {
                var canLoad = await DefaultUserLoginAsync(false);
                if (!canLoad)
                {
                    CurrentLPrivilegeStatus = PrivilegeStatus.Fail;
                    return false;
                }
            }
            var privilegeItems = new List<PrivilegeItem>();
            var result = await microsoftStoreContext.GetAssociatedStoreProductsAsync(new[] { "Durable", "Consumable", "Subscription" });
            if (result.Products.Count == 0)
            {
                CurrentLPrivilegeStatus = PrivilegeStatus.Fail;
                return false;
            }
            // Orders products by the first SKU's custom developer data as strings in descending
            // order; the final order is set again at the end.
            var products = result.Products.OrderByDescending(x => x.Value.Skus[0].CustomDeveloperData);
            foreach (var p in products)
            {
                var store = p.Value;
                // Products whose description is exactly HIDDEN never reach the list.
                if (store.Description == "HIDDEN") continue;
                var extendDataJson = JsonObject.Parse(store.ExtendedJsonData);
                // Reads the first display SKU and its first availability as the offer that
                // supplies the list price and recurrence policy.
                var displaySkuAvailability = extendDataJson["DisplaySkuAvailabilities"].GetArray()[0].GetObject();
                var availability = displaySkuAvailability["Availabilities"].GetArray()[0].GetObject();
                var omd = availability["OrderManagementData"].GetObject();
                var price = omd["Price"].GetObject();
                var listPrice = price["ListPrice"].GetNumber();
                var sku = displaySkuAvailability["Sku"].GetObject();
                // vipType counts months per billing period: Year gives 12, Quarter 3 and Month 1.
                // A SKU with a null recurrence policy gets 13, and any other unit type leaves it
                // at 0.
                var vipType = 0;
                if (sku["RecurrencePolicy"].ValueType != JsonValueType.Null)
                {
                    var policy = sku["RecurrencePolicy"].GetObject();
                    var duration = policy["Duration"].GetObject();
                    var unitType = duration["UnitType"].GetString();
                    if (unitType == "Year") vipType = 12;
                    if (unitType == "Month") vipType = 1;
                    if (unitType == "Quarter") vipType = 3;
                }
                else
                {
                    vipType = 13;
                }
                var privilegeItem = new PrivilegeItem
                {
                    Key = store.StoreId,
                    Price = store.Price.FormattedPrice,
                    Title = store.Title,
                    Unit = store.Price.CurrencyCode,
                    DigitalPrice = listPrice,
                    VIPType = vipType,
                };
                privilegeItems.Add(privilegeItem);
            }
            // Uses Comparer<PrivilegeItem>.Default, so the order depends on how PrivilegeItem
            // compares itself.
            Privileges = privilegeItems.OrderBy(v => v).ToArray();
            CurrentLPrivilegeStatus = PrivilegeStatus.Suc;
            return true;
        }

        public override Task<bool> GetAllPrivilegeItem()
        {
            return DoGetAllPrivilegeItem();
        }

        private async Task<PayResult> DoPurchase(PrivilegeItem privilegeItem)
        {
            var PurchaseResult = await microsoftStoreContext.RequestPurchaseAsync(privilegeItem.Key);      //requests user to buy the product. StoreProduct
            // Success needs a Succeeded status and no extended error; anything else, such as a
            // cancelled dialog, is reported as a failure. The price goes out in hundredths: a list
            // price of 12.5 becomes 1250. A null VIPType becomes 0.
            if (PurchaseResult.Status == StorePurchaseStatus.Succeeded && PurchaseResult.ExtendedError == null)
            {
                NotifyPurchased((int)(privilegeItem.DigitalPrice * 100), privilegeItem.Unit, privilegeItem.VIPType.GetValueOrDefault(), "microsoft", isSuccess: true);
                return new PayResult { IsSuccess = true, UserAccountType = UserAccountType.Mircosoft };
            }

            NotifyPurchased((int)(privilegeItem.DigitalPrice * 100), privilegeItem.Unit, privilegeItem.VIPType.GetValueOrDefault(), "microsoft", isSuccess: false);
            return new PayResult { IsSuccess = false, UserAccountType = UserAccountType.Mircosoft };
        }

        public override Task<PayResult> Purchase(PrivilegeItem privilegeItem)
        {
            // The context must be tied to a window before RequestPurchaseAsync so the purchase
            // dialog has an owner in a desktop process.
            AssociationWindow();
            return DoPurchase(privilegeItem);
        }

        async Task<bool> GetUserLogin()
        {
            CurrentLoginStatus = LoginStatus.Loading;
            var users = (await Windows.System.User.FindAllAsync()).ToArray();
            // Takes the first user that is both a local user and locally authenticated; with none,
            // status becomes Fail and nothing else changes.
            var userLogin = users.Where(p => p.AuthenticationStatus == UserAuthenticationStatus.LocallyAuthenticated && p.Type == UserType.LocalUser).FirstOrDefault();
            if (userLogin != null)
            {
                User = new UserInfo();
                microsoftUser = userLogin;
                var firstName = (await userLogin.GetPropertyAsync("FirstName")) as string;
                var lastName = (await userLogin.GetPropertyAsync("LastName")) as string;
                // A name part that is not a string becomes empty here, so a user with neither part
                // gets a single space.
                User.UserName = firstName + " " + lastName;
                User.ShowName = firstName + " " + lastName;
                microsoftStoreContext = StoreContext.GetForUser(microsoftUser);
                StoreAppLicense AppLicense = await microsoftStoreContext.GetAppLicenseAsync();
                // Keeps licences with a non-null value, latest expiry first, so First() is the
                // licence that lasts longest.
                var activeLicenses = AppLicense.AddOnLicenses.Where(v => v.Value is object).OrderByDescending(x => x.Value.ExpirationDate.DateTime);
                if (activeLicenses != null && activeLicenses.Count() > 0)
                {
                    var date = activeLicenses.First().Value.ExpirationDate.DateTime;
                    // The latest expiry must fall on or after the start of tomorrow: an expiry at
                    // tomorrow 00:00 counts, while one at 23:59 today does not. When licences
                    // exist but none reaches that date, IsVIP keeps the value the new UserInfo
                    // gave it.
                    if (date >= DateTime.Now.Date.AddDays(1))
                    {
                        User.IsVIP = true;
                        User.ExpiredDate = activeLicenses.First().Value.ExpirationDate.DateTime.ToString("yyyy-MM-dd");
                    }
                }
                else
                {
                    User.IsVIP = false;
                }
                // Written after the membership fields, so the cache holds the result of this
                // check.
                SetUserCache();
                CurrentLoginStatus = LoginStatus.Suc;
                return true;
            }
            CurrentLoginStatus = LoginStatus.Fail;
            return false;
        }

        public override Task<bool> UserLoginAsync()
        {
            return GetUserLogin();
        }

        void AssociationWindow()
        {
            // Queries the runtime object for the COM window-initialization interface (a plain cast
            // throws on .NET's projections) and passes the process's main window handle as the owner.
            var initializeWithWindow = microsoftStoreContext.As<IInitializeWithWindow>();
            var hwnd = Process.GetCurrentProcess().MainWindowHandle;
            initializeWithWindow.Initialize(hwnd);
        }

        public override bool UserLogoutAsync()
        {
            return false;
        }

        /// <summary>
        /// Carries the interface GUID the query above asks for, so it must stay unchanged.
        /// </summary>
        [ComImport]
        [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IInitializeWithWindow
        {
            void Initialize(IntPtr hwnd);
        }

        /// <summary>
        /// Returns the cached user without contacting the store only when a cache exists, useCache
        /// is true and the cache's UpdateDate is more than seven days old. Every other case runs a
        /// full login. The cached path does not set microsoftStoreContext.
        /// </summary>
        public override Task<bool> DefaultUserLoginAsync(bool useCache = true)
        {
            var userCacheInfo = GetUserCache();
            if (userCacheInfo is object && (DateTime.Now - userCacheInfo.UpdateDate).TotalDays > 7 && useCache)
            {
                User = userCacheInfo;
                return Task.Run(() =>
                {
                    CurrentLoginStatus = LoginStatus.Suc;
                    return true;
                });
            }
            return GetUserLogin();
        }

        /// <summary>
        /// priceIds is not read. The returned task finishes with true by itself, while the store
        /// listing is started alongside it without being awaited.
        /// </summary>
        public override Task<bool> GetAllPrivilegeItem(string[] priceIds)
        {
            var task = new Task<bool>(() =>
            {
                return true;
            });
            task.Start();
            GetAllPrivilegeItem();
            return task;
        }
    }
}
