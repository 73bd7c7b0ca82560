/*
 * Holds the payment mode flag that EasyPayEntry reads to choose how GetUserName answers.
 */
using System.ComponentModel.Composition;

namespace VideoEditor.EasyPay.Config
{
    [Export]
    public partial class PaymentConfig
    {
        /// <summary>
        /// 是否启用网由支付
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public bool IsTorlavexService { get; set; }
    }
}
