namespace Cysavan.Net.Theming
{
	/// <summary>
	/// The themes that come with the framework. Each value names a public static property of <see cref="Theme"/>.
	/// </summary>
	public enum KnownTheme
	{
		Silver,
		YellowNight,
		XPStyle,
		Chrome,
		Thundercloud,
		LightTaupe,
		BluesAndYellows
	}
}
