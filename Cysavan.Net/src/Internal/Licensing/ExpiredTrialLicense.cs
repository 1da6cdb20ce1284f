using System;
using System.ComponentModel;

namespace Cysavan.Net.Internal.Licensing
{
    internal sealed class ExpiredTrialLicense : License
    {
        private readonly string _message;

        public ExpiredTrialLicense()
            : this(String.Empty)
        {
        }

        public ExpiredTrialLicense(string message)
        {
            _message = message;
        }

        // The key is a fixed prefix followed by the message; BaseLicenseProvider.IsExpiredTrialLicense
        // recognises a saved key by that prefix and reads the message back from the rest.
        public override string LicenseKey
        {
            get { return BabelEncrypt.DecryptString("", 62904) + _message; }
        }

        public override void Dispose()
        {
        }
    }
}
