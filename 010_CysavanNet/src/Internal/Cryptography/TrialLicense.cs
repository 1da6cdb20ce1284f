/*
 * Represents a trial running from a given start time, with validity judged against the time the
 * object was built. The messages and the serialized form report the start plus 30 days, and
 * Message picks its format string by IsValid.
 */
using System;
using System.Globalization;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Internal.Cryptography
{
    sealed class TrialLicense : IDtComponentLicense
    {
        public TrialLicense(DateTime startTime)
        {
            trialStart = startTime;
            timeOfVerification = DateTime.Now;
        }

        public string SerializedMessage => String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 62188),
            SerializedLicenseType.TL, trialStart, trialStart + TimeSpan.FromDays(0x1E));

        public bool IsValid
        {
            get
            {
                // The deadline moves to 23:59:59 on the 30th day after the start, so a morning
                // start still allows that whole last day.
                DateTime end = trialStart + TimeSpan.FromDays(0x1E);
                end = new DateTime(end.Year, end.Month, end.Day, 23, 59, 59);
                return timeOfVerification < end;
            }
        }

        public string Message
        {
            get
            {
                if (!IsValid)
                    return String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 59074), trialStart + TimeSpan.FromDays(0x1E));
                return String.Format(CultureInfo.InvariantCulture, BabelEncrypt.DecryptString("", 58357), trialStart + TimeSpan.FromDays(0x1E));
            }
        }

        private readonly DateTime trialStart;
        private readonly DateTime timeOfVerification;
    }
}
