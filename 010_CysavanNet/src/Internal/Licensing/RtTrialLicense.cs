/*
 * Decides whether a trial licence covers the present use. The constructor reads a start day and an
 * end day from a three-field, pipe-separated message. IsValid then requires both the component's
 * compile time and the moment of construction to fall inside that window. Every field is set once
 * when the object is built, so the result is fixed for each instance. LicenseMessage and
 * ErrorMessage format a decrypted template with the end date.
 */
using System;

namespace Cysavan.Net.Internal.Licensing
{
	/// <summary>
	/// Runtime trial license.
	/// </summary>
	internal class RtTrialLicense : IRtComponentLicense
	{
		private readonly DateTime _compileTime;
		/// <summary>
		/// Captured when the object is constructed, not each time IsValid is read.
		/// </summary>
		private readonly DateTime _nowTime = DateTime.Now;
		/// <summary>
		/// MinValue marks a missing start. IsValid rejects it, so a message without a readable
		/// start date never validates.
		/// </summary>
		private readonly DateTime _startUsingDate = DateTime.MinValue;
		/// <summary>
		/// MaxValue leaves the window open-ended when the end segment is missing or unreadable.
		/// </summary>
		private readonly DateTime _endUsingDate = DateTime.MaxValue;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="compileTime">Start compile time</param>
		/// <param name="message">Serialized licensing message</param>
		public RtTrialLicense(DateTime compileTime, string message)
		{
			_compileTime = compileTime;
			if(!string.IsNullOrEmpty(message))
			{
				var segments = message.Split('|');
				// Segment 0 is never read. A message with any other number of segments keeps both
				// defaults, so IsValid is false.
				if(segments.Length == 3)
				{
					try
					{
						// Parsed with the current culture. A failure is swallowed and leaves the
						// MinValue default, and a parsed start is cut back to midnight of its day.
						var value = DateTime.Parse(segments[1]); 
						if(value > DateTime.MinValue)
							_startUsingDate = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0);
					}
					// ReSharper disable EmptyGeneralCatchClause
					catch { }
					// ReSharper restore EmptyGeneralCatchClause
					try
					{
						var value = DateTime.Parse(segments[2]);
						// A parsed end of day D becomes D at 23:59:59, so the whole last day
						// counts. The MaxValue guard keeps the open default.
						if (value > DateTime.MinValue && value < DateTime.MaxValue)
							_endUsingDate = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
					}
					// ReSharper disable EmptyGeneralCatchClause
					catch { }
					// ReSharper restore EmptyGeneralCatchClause
				}
			}
		}

		/// <summary>
		/// Positive validation flag
		/// </summary>
		public bool IsValid
		{
			get
			{
				// The start check comes first. Without a parsed start, the window would otherwise
				// begin at MinValue and accept any early time.
				return _startUsingDate > DateTime.MinValue &&
					   _compileTime >= _startUsingDate &&
					   _compileTime <= _endUsingDate &&
					   _nowTime >= _startUsingDate &&
					   _nowTime <= _endUsingDate;
			}
		}

		/// <summary>
		/// Always false 
		/// </summary>
		public bool IsSilent => false;

		/// <summary>
		/// Warning message about license being used
		/// </summary>
		public string LicenseMessage => string.Format(BabelEncrypt.DecryptString("T$z3@ON0&iw!5Cw04c)peaXfjJuqZIqtVHJVZy1rba_t+i?WJl2TcTiA##2kftaL6Y+04I$u)sZv))XQkK@NYyQWuP)!Q2h_EfZ&y)NyKEt_Yswewy1!!(dvxg)Yq!Nils9P+n3lr&fXkxNY=fcxE1mAAiIu@A4qA#DLNaLfXHFgp59=+ZmWJPdMT986)O9emD!Bc0feRYFkf(5p63IzeFaMqB$wQ93k@7LCtiV8+V8p_&iv@_gcgwxbrms2oKP_IXoRDfsch?buvyWU$zL_TEfWPw3akaXl=PvksItc&t8y6Pvu7s1GG6EV)rK9)s0TQfE+P$JT1#g&MebpD$y1PciMFfhdKhDsWFAV_CfURfZcZ4nv_@+fAEaLrb_By2Ksop(jCJaZ5M!8NaeEjJTdFFU)?78@7Am+1=@xywkDsiQ)?8ot!e2zRsRTLJ&suu5t+AzAsw6ykFhZKZYWtx3G7XHmlIHT3_HLPQ_vynSIhYwizYGbD_0Im@?VPiDqP0(IrkiqBqZS&XZQSa7sNewpXk(rVHRBZs)s6ZdJdxN6hMf9vggMk_$clx)$ywa4BM9ZZYmKEcU4JfdsD$rAGUD!qV4yC1c%27L", 58357), _endUsingDate);

		/// <summary>
		/// Error message thrown in a exception
		/// </summary>
		public string ErrorMessage => string.Format(BabelEncrypt.DecryptString("h4s)sxHZ?WYk3vHVtWjKnZLPaAOZCYTRmCJGDL@ggAorarMO1IUuvD!oCqgwHaxu)wf1d$iedL55SxUNwAZRb&$OV)d++ZZzeQ$QvXZvx#3rgRFffa0qoty(YjY3xIW2blgmnuHNJPoiCDKj4WKt2Tl!BSMhHirf&twJfqvE0v#WTE!vrYAhs1pGc0Hb)e!O4bagt9W+RD(&lN6yeOHnr3yCG+fIkX+fwrsm3s4T6HGGE$yBn!HoXyB7ut7R3VJUa!i_6vKJ0TrZg69XYLg+7mG6eNQNzfeZSEPrBScsOmyMOjJb)dkKV#t2mgRs_H6AISO$GvLj!)eNgxOYBVbhjG!yHaU%27L", 61029), _endUsingDate);
	}
}
