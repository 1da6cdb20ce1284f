/*
 * Holds one counter shared by all instances through a static field, and IsInitializing reports
 * whether that counter is above zero.
 */
#region Using Index

using System;

#endregion

namespace Cysavan.Wpf.Internal
{
	/// <summary/>
	internal class ChangeFlagInitializer : IDisposable
	{
		#region Private Fields

		private static int _counter;

		#endregion

		#region Construction

		/// <summary/>
		public ChangeFlagInitializer()
		{
		}

		#endregion

		#region Public Methods

		/// <summary/>
		public void Dispose()
		{
		}

		#endregion

		#region Public Properties

		/// <summary/>
		public static bool IsInitializing
		{
			get { return _counter > 0; }
		}

		#endregion
	}
}
