/*
 * Gives the host application one object for membership actions. The constructor builds a MEF
 * container over this assembly and fills the three imported properties. If composition fails, the
 * exception is only written to the console and the imports stay null, so GetUserName and the two
 * window methods need a successful composition. The window methods each create a fresh modal
 * dialog owned by the application's main window. Purchase and user details go through
 * UserAccountHelper.DefaultAccount.
 */
using EasyPay;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using VideoEditor.EasyPay.Config;
using VideoEditor.EasyPay.Model;
using VideoEditor.EasyPay.View;
using VideoEditor.EasyPay.View.Microsoft;
using VideoEditor.EasyPay.ViewModel;
using VideoEditor.EasyPay.ViewModel.Microsoft;

namespace VideoEditor.EasyPay
{
    public class EasyPayEntry
    {
        CompositionContainer _container;

        [Import]
        public PaymentConfig _PaymentConfig { get; set; }

        [Import]
        public MSPaymentViewModel _MSPaymentViewModel { get; set; }

        [Import]
        public UserLoginInfoViewModel _UserLoginInfoViewModel { get; set; }

        public MSPaymentWindow _MSPaymentWindow { get; set; }

        public UserLoginInfoWindow _UserLoginInfoWindow { get; set; }

        public VIPDurationWindow _VIPDurationWindow { get; set; }



        public EasyPayEntry()
        {
            try
            {
                // The catalog covers only the executing assembly, so every export these imports
                // resolve to must live in it.
                AssemblyCatalog catalog = new AssemblyCatalog(System.Reflection.Assembly.GetExecutingAssembly());

                CompositionContainer container = new CompositionContainer(catalog);
                // ComposeParts sets the [Import] properties on this instance; the window
                // properties are not composed and stay null until their methods create them.
                container.ComposeParts(this);
            }
            catch (CompositionException compositionException)
            {
                Console.WriteLine(compositionException.ToString());
            }
            // The default account signs in at start; not awaited, so the constructor returns at once.
            UserAccountHelper.DefaultAccount.DefaultUserLoginAsync();
        }

        public void AwakePaymentWindow()
        {
            // A VIP user gets a notice keyed by the resource name IsVIPTip instead of the purchase
            // view, while a null user falls through to the purchase view.
            if (UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP)
            {
                MessageBoxWindow.ShowDialog("IsVIPTip", Application.Current.MainWindow, MsgBoxType.OK);
            }
            else
            {
                UserAccountHelper.DefaultAccount.ShowPurchaseView();
            }
        }

        public void AwakeUserWindow()
        {
            // A new window is built per call because a closed WPF window cannot be shown again;
            // the shared view model keeps the data between openings.
            _UserLoginInfoWindow = new UserLoginInfoWindow();

            _UserLoginInfoWindow.Owner = System.Windows.Application.Current.MainWindow;

            _UserLoginInfoWindow.DataContext = _UserLoginInfoViewModel;

            _ = _UserLoginInfoViewModel.GetUserInfo();

            _UserLoginInfoWindow.ShowDialog();
        }

        public void AwakeVIPDurationWindow()
        {
            _VIPDurationWindow = new VIPDurationWindow();

            _VIPDurationWindow.Owner = System.Windows.Application.Current.MainWindow;

            // Binds to the same UserLoginInfoViewModel as the user window, so both dialogs show
            // the same UserInfo.
            _VIPDurationWindow.DataContext = _UserLoginInfoViewModel;

            _ = _UserLoginInfoViewModel.GetUserInfo();

            _VIPDurationWindow.ShowDialog();
        }

        public UserInfo GetUserInfo()
        {
            // With no signed-in user this default instance is returned, and its empty Username
            // makes IsLogin false.
            UserInfo info = new UserInfo();

            if (UserAccountHelper.DefaultAccount.User != null)
            {
                info = new UserInfo()
                {
                    Username = UserAccountHelper.DefaultAccount.User.UserName,
                    ExpirationDate = UserAccountHelper.DefaultAccount.User.ExpiredDate,
                    IsVIP = UserAccountHelper.DefaultAccount.User.IsVIP
                };
            }

            return info;
        }

        public string GetUserName()
        {
            
            // Because the import allows a default, the flag stays false unless a bool export is
            // found; when it is true a fixed string is returned and the store helper is never
            // read.
            if (_PaymentConfig.IsTorlavexService)
            {
                return "11";
            }
            else
            {
                return _MSPaymentViewModel._MSStoreHelper.LocalUserDisplayName;
            }
        }
    }
}
