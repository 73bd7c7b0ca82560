/*
 * Hands the program its one membership account: the Microsoft Store account.
 */
namespace EasyPay
{
    public static class UserAccountHelper
    {
        public static BaseUserAccount DefaultAccount { get; } = new MicrosoftUserAccount();
    }
}
