/*
 * Exports a payment flag, set true when the OS major version is below 7.
 */
using System;
using System.ComponentModel.Composition;

namespace VideoEditor.EasyPay.Config
{
    public partial class PaymentConfig
    {
        public bool IsNetpowerService = Environment.OSVersion.Version.Major < 7;
    }
}
