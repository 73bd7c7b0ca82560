/*
 * The outcome of one purchase and the account it went through.
 */
namespace EasyPay
{
    public class PayResult
    {
        public bool IsSuccess { get; set; }
        public UserAccountType UserAccountType { get; set; }
    }
}
