/*
 * Holds the bindable user details shown by the membership windows. Username, IsVIP and
 * ExpirationDate raise change notifications through UpdateProper, and IsLogin is derived from
 * Username.
 */
using VideoEditor.EasyPay.Infrastructure;

namespace VideoEditor.EasyPay.Model
{
    /// <summary>
    /// 用户信息.
    /// </summary>
    public class UserInfo : BindableBase
    {
        private string _username;
        /// <summary>
        /// 用户名.
        /// </summary>
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                UpdateProper(ref _username, value);
            }
        }

        private bool _isVIP;
        /// <summary>
        /// 是否是VIP.
        /// </summary>
        public bool IsVIP
        {
            get
            {
                return _isVIP;
            }
            set
            {
                UpdateProper(ref _isVIP, value);
            }
        }

        /// <summary>
        /// 是否登录.
        /// </summary>
        public bool IsLogin
        {
            get
            {
                // Computed on each read, so any non-empty Username counts as signed in and a
                // default instance reports false.
                return !string.IsNullOrEmpty(Username);
            }
        }

        private string _expirationDate;
        /// <summary>
        /// 会员到期时间.
        /// </summary>
        public string ExpirationDate
        {
            get
            {
                return _expirationDate;
            }
            set
            {
                // Kept as the string the account supplies, with no date parsing or formatting
                // here.
                UpdateProper(ref _expirationDate, value);
            }
        }
    }
}
