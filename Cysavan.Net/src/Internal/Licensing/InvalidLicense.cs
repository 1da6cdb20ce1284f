/*
 * Marks a rejected key: providers return it when neither a trial nor a valid signed license
 * applies, and it holds no resources.
 */
using System.ComponentModel;

namespace Cysavan.Net.Internal.Licensing
{
    internal sealed class InvalidLicense : License
    {
        public InvalidLicense()
        { }

        public override void Dispose()
        { }

        public override string LicenseKey
        {
            get
            {
                return BabelEncrypt.DecryptString("3b687392a577f0dd4_51", 0x0000f864);
            }
        }
    }
}
