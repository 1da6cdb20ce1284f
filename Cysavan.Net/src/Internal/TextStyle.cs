using System;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Values are powers of two so that styles can be combined; zero means no style.
	/// </summary>
	[Flags]
	internal enum TextStyle : byte
	{
		Wrapped = 1,
		RightToLeft = 2,
		VerticalOrientation = 4
	}
}
