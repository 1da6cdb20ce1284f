using System;
using System.Collections.Generic;

namespace Cysavan.Net.Internal.Validation
{
    // Would ask the validation service whether the customer's licence and key may be used. No outside
    // party is contacted here: the check always refuses, with one message in Messages.
    internal sealed class AssemblyValidator : IDisposable
    {
        private readonly List<string> _messages = new List<string>();

        public AssemblyValidator(string service, string product, TimeSpan timeout, string customer, string key)
        {
            _messages.Add(BabelEncrypt.DecryptString("", 58382));
        }

        public IList<string> Messages
        {
            get { return _messages; }
        }

        public void Dispose()
        {
        }
    }
}
