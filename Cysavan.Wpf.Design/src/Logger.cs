/*
 * Static logging entry points; the one-argument Info forwards to the two-argument overload with an
 * empty logger.
 */
namespace Cysavan.Wpf.Design
{
	#region Logger Class

	internal static class Logger
	{
		const string Filename = @"c:\work\design.log";

		public static void Info(object logger, object text)
		{
		}

		public static void Info(object text)
		{
			Info(string.Empty, text);
		}
		
	}

	#endregion
}
