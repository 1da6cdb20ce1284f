/*
 * Decides whether a trial period covers both the build time and the current time, using a start
 * day and an end day read from a pipe-separated message. The constructor parses the dates once,
 * and IsValid and the two message properties only read the stored fields.
 */
using System;
namespace Cysavan.Wpf.Internal.Licenseing
{
    internal class RtTrialLicense : IRtComponentLicense
    {
        private readonly DateTime _compileTime;

        /// <summary>
        /// Captured when the object is built, so IsValid compares against construction time rather
        /// than the time of each call.
        /// </summary>
        private readonly DateTime _nowTime = DateTime.Now;

        private readonly DateTime _startUsingDate = DateTime.MinValue;

        private readonly DateTime _endUsingDate = DateTime.MaxValue;

        /// <summary>
        /// The first test needs a parsed start date. If parsing failed, _startUsingDate stays
        /// MinValue and the licence is never valid. An unparsed end date stays MaxValue, which
        /// leaves the period open-ended.
        /// </summary>
        public bool IsValid { get { return ((this._startUsingDate > DateTime.MinValue && this._compileTime >= this._startUsingDate && this._compileTime <= this._endUsingDate && this._nowTime >= this._startUsingDate) && this._nowTime <= this._endUsingDate); } }

        public bool IsSilent { get { return false; } }

        public string LicenseMessage { get { return string.Format(ao.ke(25287), this._endUsingDate); } }

        public string ErrorMessage { get { return string.Format(ao.ke(27962), this._endUsingDate); } }

        public RtTrialLicense(DateTime compileTime, string message)
        {
            _compileTime = compileTime;
            if (!string.IsNullOrEmpty(message))
            {
                string[] parts = message.Split('|');
                // Only a message with exactly three parts is read: part 0 is ignored, part 1 is
                // the start and part 2 is the end. Any other count keeps both defaults, so IsValid
                // is false.
                if (parts.Length == 3)
                {
                    try
                    {
                        // A parse failure is swallowed and leaves the default in place. Parsing
                        // uses the current culture.
                        DateTime dt = DateTime.Parse(parts[1]);
                        if (dt > DateTime.MinValue)
                        {
                            // The time of day is dropped so the period starts at midnight of the
                            // start day.
                            _startUsingDate = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                        }
                    }
                    catch { }
                    try
                    {
                        DateTime dt = DateTime.Parse(parts[2]);
                        if (dt > DateTime.MinValue && dt < DateTime.MaxValue)
                        {
                            // Set to the last second of the end day, so the licence still holds
                            // throughout that day.
                            _endUsingDate = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
                        }
                    }
                    catch { }
                }
            }
        }
    }
}
