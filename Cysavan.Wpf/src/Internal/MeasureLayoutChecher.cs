using System;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// Scopes wrapped around MeasureOverride and ArrangeOverride. A measure that runs while an
	/// arrange is still in progress on the same thread sees IsArranging set, so it can skip
	/// re-measuring children in the middle of the arrange pass.
	/// </summary>
	internal static class MeasureLayoutChecher
	{
		[ThreadStatic]
		private static int _arrangeDepth;

		internal sealed class MeasureOverride : IDisposable
		{
			public bool IsArranging
			{
				get { return _arrangeDepth > 0; }
			}

			public void Dispose()
			{
			}
		}

		internal sealed class ArrangeOverride : IDisposable
		{
			private bool _disposed;

			public ArrangeOverride()
			{
				_arrangeDepth++;
			}

			public void Dispose()
			{
				if (!_disposed)
				{
					_disposed = true;
					_arrangeDepth--;
				}
			}
		}
	}
}
