using System;

namespace Cysavan.Net.Internal.Licensing
{
    // Would ask the registration service whether the trial may run. No outside party is contacted
    // here: the check always refuses, so Accessed is false and ErrorMessage tells why.
    internal sealed class RegUtility : IDisposable
    {
        private readonly string _errorMessage;

        public RegUtility(string service, string product, TimeSpan timeout)
        {
            _errorMessage = BabelEncrypt.DecryptString("", 61302);
        }

        public bool Accessed
        {
            get { return false; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        public void Dispose()
        {
        }
    }
}
