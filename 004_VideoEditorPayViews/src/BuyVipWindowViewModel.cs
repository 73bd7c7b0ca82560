/*
 * Backs the purchase window: lists the default account's add-ons, shows while they load or when
 * listing fails, and buys the selected one. A successful purchase closes the window with a true
 * dialog result, so the caller knows not to offer the retention view.
 */
using System;
using System.Linq;
using System.Windows;
using EasyPay;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace VideoEditor.Pay.ViewModels
{
    public class BuyVipWindowViewModel : ViewModelBase
    {
        public BuyVipWindowViewModel()
        {
            BuyCommand = new RelayCommand<Window>(Buy);
            // Loading starts here and is not awaited; the window follows its progress through the
            // IsLoading, IsFailed, Privileges and SelectedPrivilege notifications as each one
            // changes.
            LoadPrivileges();
        }

        private PrivilegeItem[] _privileges;
        public PrivilegeItem[] Privileges
        {
            get { return _privileges; }
            set { Set(ref _privileges, value); }
        }

        private PrivilegeItem _selectedPrivilege;
        public PrivilegeItem SelectedPrivilege
        {
            get { return _selectedPrivilege; }
            set { Set(ref _selectedPrivilege, value); }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { Set(ref _isLoading, value); }
        }

        private bool _isFailed;
        public bool IsFailed
        {
            get { return _isFailed; }
            set { Set(ref _isFailed, value); }
        }

        public RelayCommand<Window> BuyCommand { get; }

        async void LoadPrivileges()
        {
            IsLoading = true;
            var account = UserAccountHelper.DefaultAccount;
            try
            {
                // A false answer from GetAllPrivilegeItem and a thrown exception both count as
                // failure, so IsFailed ends true in either case.
                IsFailed = !await account.GetAllPrivilegeItem();
            }
            catch (Exception)
            {
                IsFailed = true;
            }
            // On failure the list is set to null rather than to whatever the account holds, so
            // SelectedPrivilege also becomes null and Buy returns at once.
            Privileges = IsFailed ? null : account.Privileges;
            SelectedPrivilege = Privileges?.FirstOrDefault();
            IsLoading = false;
        }

        async void Buy(Window window)
        {
            // IsLoading doubles as a busy flag, so a click while the list loads or while a
            // purchase is pending is ignored, as is a click with nothing selected.
            if (SelectedPrivilege == null || IsLoading)
            {
                return;
            }
            IsLoading = true;
            var result = await UserAccountHelper.DefaultAccount.Purchase(SelectedPrivilege);
            IsLoading = false;
            if (result.IsSuccess)
            {
                // BuyCommand passes the window in as its parameter; setting DialogResult closes it
                // as a dialog, and on any other result it stays open with the same selection.
                window.DialogResult = true;
            }
        }
    }
}
