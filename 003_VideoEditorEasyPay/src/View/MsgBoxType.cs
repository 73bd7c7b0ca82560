/*
 * Declares the button sets a message box dialog can show.
 */
namespace VideoEditor.EasyPay.View
{
    public enum MsgBoxType
    {
        YesOrNo,
        OK
    }
}
