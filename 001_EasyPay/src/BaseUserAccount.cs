/*
 * The membership account the program talks to, whatever store stands behind it. It keeps the
 * signed-in user, the login and listing states and the listed add-ons; a subclass signs in, lists
 * and buys. The user is cached in a file so a later start can show it before the store answers.
 * The Show methods open the account's dialogs over the application's main window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using VideoEditor.Pay.Views;

namespace EasyPay
{
    public abstract class BaseUserAccount
    {
        /// <summary>
        /// The signed-in user as the account sees it; UpdateDate is when it was last cached.
        /// </summary>
        public class UserInfo
        {
            public string UserName { get; set; }
            public string ShowName { get; set; }
            public bool IsVIP { get; set; }
            public string ExpiredDate { get; set; }
            public DateTime UpdateDate { get; set; }
        }

        public UserInfo User { get; set; }

        public LoginStatus CurrentLoginStatus { get; set; }

        public PrivilegeStatus CurrentLPrivilegeStatus { get; set; }

        public PrivilegeItem[] Privileges { get; set; }

        /// <summary>
        /// The file SetUserCache writes and GetUserCache reads.
        /// </summary>
        public string UserCachePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EasyPay", "UserCache.json");

        public abstract UserAccountType AccountType { get; }

        public abstract Task<bool> GetAllPrivilegeItem();

        public abstract Task<bool> GetAllPrivilegeItem(string[] priceIds);

        public abstract Task<PayResult> Purchase(PrivilegeItem privilegeItem);

        public abstract Task<bool> UserLoginAsync();

        public abstract bool UserLogoutAsync();

        public abstract Task<bool> DefaultUserLoginAsync(bool useCache = true);

        /// <summary>
        /// Reports a purchase's outcome; after a success the user signs in again, so membership
        /// shows what was bought.
        /// </summary>
        protected void NotifyPurchased(int price, string unit, int vipType, string channel, bool isSuccess)
        {
            Trace.WriteLine($"EasyPay purchase: price={price} unit={unit} vipType={vipType} channel={channel} success={isSuccess}");
            if (isSuccess)
            {
                UserLoginAsync();
            }
        }

        public void SetUserCache()
        {
            User.UpdateDate = DateTime.Now;
            Directory.CreateDirectory(Path.GetDirectoryName(UserCachePath));
            File.WriteAllText(UserCachePath, JsonSerializer.Serialize(User));
        }

        /// <summary>
        /// Null when there is no cache, or when it can't be read as a user.
        /// </summary>
        public UserInfo GetUserCache()
        {
            if (!File.Exists(UserCachePath))
            {
                return null;
            }
            try
            {
                return JsonSerializer.Deserialize<UserInfo>(File.ReadAllText(UserCachePath));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the purchase window; when it closes without a purchase the retention view asks
        /// whether to go back to it.
        /// </summary>
        public void ShowPurchaseView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var owner = Application.Current.MainWindow;
                while (new BuyVipWindow { Owner = owner }.ShowDialog() != true
                    && new RetainView { Owner = owner }.ShowDialog() == true)
                {
                }
            });
        }

        /// <summary>
        /// The store account has no form of its own: signing in is the login.
        /// </summary>
        public void ShowLoginView()
        {
            UserLoginAsync();
        }

        /// <summary>
        /// Tells a non-member that the action is for members and opens the purchase view if they
        /// accept.
        /// </summary>
        public void ShowLimitToastView()
        {
            var message = Application.Current.TryFindResource("NotVipMsg") as string;
            if (MessageBox.Show(Application.Current.MainWindow, message, string.Empty, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ShowPurchaseView();
            }
        }
    }
}
