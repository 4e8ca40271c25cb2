/*
 * Holds a service's name, description and account details, which only code in this assembly can
 * set.
 */
using System;
namespace VBECS.Services.Common
{
    public class ServiceProperties
    {
        internal ServiceProperties() { }

        public string Name {
            get { return _name; }
            // Removes every "@Env@ " together with its trailing space, so "@Env@ Hl7" becomes
            // "Hl7"; a null value throws.
            internal set { _name = value.Replace("@Env@ ", ""); }
        }
        public string Description { get; internal set; }
        public string AccountName { get; internal set; }
        public string AccountPValue {
            get { return _accountPValue; }
            internal set { _accountPValue = value; }
        }

        private string _name;
        private string _accountPValue;
    }
}
