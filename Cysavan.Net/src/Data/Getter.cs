/*
 * Exposes a parameterless delegate's T result, as object, through IGetter.GetValue.
 */
namespace Cysavan.Net.Data
{
	public sealed class Getter<T> : IGetter
	{
		public Getter(GetterDelegate getter)
		{
			this.getter = getter;
		}

		public object GetValue()
		{
			return getter();
		}

		private readonly GetterDelegate getter;

		public delegate T GetterDelegate();
	}
}
