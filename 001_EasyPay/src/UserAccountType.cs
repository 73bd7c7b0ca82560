/*
 * The account kinds and the states an account's login and add-on listing go through.
 */
namespace EasyPay
{
    public enum UserAccountType
    {
        Mircosoft
    }

    public enum LoginStatus
    {
        Loading,
        Suc,
        Fail
    }

    public enum PrivilegeStatus
    {
        Loading,
        Suc,
        Fail
    }
}
