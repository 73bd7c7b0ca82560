/*
 * One add-on the account can sell. Add-ons order themselves by
 * VIPType, the months they give, so shorter periods come first and a missing type before all.
 */
using System;

namespace EasyPay
{
    public class PrivilegeItem : IComparable<PrivilegeItem>
    {
        public string Key { get; set; }
        public string Price { get; set; }
        public string Title { get; set; }
        public string Unit { get; set; }
        public double DigitalPrice { get; set; }
        public int? VIPType { get; set; }

        public int CompareTo(PrivilegeItem other)
        {
            return Nullable.Compare(VIPType, other?.VIPType);
        }
    }
}
