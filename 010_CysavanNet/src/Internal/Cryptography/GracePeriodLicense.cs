/*
 * Represents a license that always reports itself valid. Both messages fill format strings from
 * BabelEncrypt.DecryptString with the construction time and three days after it, and the
 * serialized message is tagged SerializedLicenseType.TE.
 */
using System;
using System.Globalization;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Internal.Cryptography
{
    sealed class GracePeriodLicense : IDtComponentLicense
    {
        public string SerializedMessage => String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 62188), SerializedLicenseType.TE,
            timeOfVerification, timeOfVerification + TimeSpan.FromDays(3.0));

        public bool IsValid => true;

        public string Message => String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 58357),timeOfVerification + TimeSpan.FromDays(3.0));

        private readonly DateTime timeOfVerification = DateTime.Now;
    }
}
