namespace Cysavan.Net.Data
{
	/// <summary>
	///   Looks up localized texts in the library resources; a key with no resource text stands for itself.</summary>
	internal sealed class Loc
	{
		private static readonly Loc instance = new Loc();

		private Loc()
		{
		}

		/// <summary>
		///   Gets the shared instance.</summary>
		public static Loc Instance
		{
			get { return instance; }
		}

		/// <summary>
		///   Gets the text of the key (see <see cref="LocKeys" />).</summary>
		public string this[string key]
		{
			get { return Resources.ResourceManager.GetString(key, Resources.Culture) ?? key; }
		}
	}
}
