/*
 * Wraps a ComponentLicense and reports its state in three forms: a validity flag, a readable
 * reason when it is not valid, and a compact string. The compact string encodes all license fields
 * behind a status prefix. SerializedMessage and Message both test expiry before the hash, so an
 * expired license is reported as expired even if its hash is also bad.
 */
using System;
using System.Globalization;
using System.Text;


namespace Cysavan.Wpf.Internal.Licenseing
{
    sealed class DtUserLicense: IDtComponentLicense
    {
        /// <summary>
        /// IsValid treats a null license as invalid.
        /// </summary>
        private readonly ComponentLicense _license;


        public DtUserLicense(ComponentLicense license)
        {
            _license = license;
        }


        public string SerializedMessage
        {
            get
            {
                // The six fields are joined by '&' in a fixed order. A null Licensee or Key, or a
                // missing date, becomes an empty field, so later fields keep their positions.
                // License is stored as Base64 of its ASCII bytes, so an '&' inside it cannot split
                // the fields.
                string str = string.Format(CultureInfo.InvariantCulture, 
                    "{0}&{1}&{2}&{3}&{4}&{5}", 
                    _license.LicenseType, 
                    _license.Licensee ?? string.Empty, 
                    (!string.IsNullOrEmpty(_license.License) ? 
                      Convert.ToBase64String(
                      Encoding.ASCII.GetBytes(_license.License)) 
                      :
                      string.Empty),
                    _license.Key ?? string.Empty, 
                    _license.PackageType, 
                    _license.ExpirationDate.HasValue ? 
                     string.Format("{0:yyyy-MM-dd}", 
                     _license.ExpirationDate.Value) : string.Empty);
                // The joined text is Base64-encoded again, so after the prefix the result holds
                // only Base64 characters.
                str = Convert.ToBase64String(Encoding.ASCII.GetBytes(str));

                // Expiry of either date wins over the hash check. When the license is neither
                // expired nor has a bad hash, the prefix stays Invalid. An expired license gives a
                // result of the form "EX-" followed by the Base64 text.
                SerializedLicenseType slt = SerializedLicenseType.Invalid;
                if (_license.IsExpired || _license.IsUpdatePeriodExpired)
                {
                    slt = SerializedLicenseType.EX;
                }
                else
                {
                    if (!_license.IsHashValid)
                    {
                        slt = SerializedLicenseType.IL;
                    }
                } 
                return string.Format("{0}-{1}", slt,  str);
            }
        }

        public bool IsValid
        {
            get { return (_license != null) && _license.IsValid; }
        }

        public string Message
        {
            get
            {
                // Valid licenses produce no message.
                if (IsValid)
                {
                    return string.Empty;
                }
                ComponentLicense license = _license;
                if (license != null)
                {
                    // If IsExpired is set but there is no ExpirationDate, control falls through to
                    // the update-period check instead of returning.
                    if (_license.IsExpired)
                    {
                        DateTime? expirationDate = _license.ExpirationDate;
                        if (expirationDate.HasValue)
                        {
                            expirationDate = _license.ExpirationDate;
                            return string.Format("Expired! from {0:yyyy-MM-dd}", 
                                expirationDate.Value);
                        }
                    }
                    // When the update period has expired, the hash branch below is skipped. A
                    // missing EndUpdatesDate then ends at the generic text.
                    if (_license.IsUpdatePeriodExpired)
                    {
                        DateTime? endUpdatesDate = _license.EndUpdatesDate;
                        if (endUpdatesDate.HasValue)
                        {
                            return string.Format("Update Period Ended! on {0:yyyy-MM-dd}", 
                                _license.EndUpdatesDate.Value);
                        }
                    }
                    else
                    {
                        if (!_license.IsHashValid)
                        {
                            return "Invalid License";
                        }
                    }
                }
                // Reached for a null license, and for any state that no branch above matched.
                return "Invalid License";
            }
        } 
    }
}
