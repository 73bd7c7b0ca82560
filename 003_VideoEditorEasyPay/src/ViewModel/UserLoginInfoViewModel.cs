/*
 * Backs the user login and membership duration windows. It holds a bindable UserInfo and an
 * IsMSUser flag and fills them from the store helper reached through the imported
 * MSPaymentViewModel. Its BuyCommand opens the purchase view.
 */
using System;
using System.Threading.Tasks;
using EasyPay;
using VideoEditor.EasyPay.Infrastructure;
using VideoEditor.EasyPay.Model;
using System.ComponentModel.Composition;
using VideoEditor.EasyPay.View;
using VideoEditor.EasyPay.ViewModel.Microsoft;

namespace VideoEditor.EasyPay.ViewModel
{
    [Export(typeof(UserLoginInfoViewModel))]
    public class UserLoginInfoViewModel : ViewModelBase
    {
        private UserInfo _userInfo = new UserInfo();

        public UserInfo UserInfo
        {
            get
            {
                return _userInfo;
            }
            set
            {
                UpdateProper(ref _userInfo, value);
            }
        }

        private bool _isMSUser = false;

        public bool IsMSUser
        {
            get
            {
                return _isMSUser;
            }
            set
            {
                UpdateProper(ref _isMSUser, value);
            }
        }


        #region Commands

        /// <summary>
        /// Under MEF's default creation policy this is the same MSPaymentViewModel instance that
        /// EasyPayEntry imports, so both use one store helper.
        /// </summary>
        [Import]
        public MSPaymentViewModel _MSPaymentViewModel { get; set; }

        public RelayCommand BuyCommand { get; set; }

        #endregion

        protected override void InitCommands()
        {
            base.InitCommands();
            // InitCommands runs from the ViewModelBase constructor, before MEF sets the imports,
            // so the command only captures a call and reads nothing imported when it is created.
            BuyCommand = new RelayCommand(() =>
            {
                AwakePaymentWindow();
            });
        }

        public override void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();
            
        }

        public async Task<UserInfo> GetUserInfo()
        {
            // Major version 7 or higher takes the store path and sets IsMSUser before the awaited
            // call. Below that, UserInfo is reset to an empty instance so bindings show a
            // signed-out user.
            if (Environment.OSVersion.Version.Major >= 7)
            {
                IsMSUser = true;
                UserInfo = await _MSPaymentViewModel._MSStoreHelper.GetUserInfo();
            }
            else
            {
                UserInfo = new UserInfo();
                IsMSUser = false;
            }
            return UserInfo;
        }

        public void AwakePaymentWindow()
        {
            // Below major version 7 this does nothing.
            if (Environment.OSVersion.Version.Major >= 7)
            {
                UserAccountHelper.DefaultAccount.ShowPurchaseView();
            }
        }
    }
}
