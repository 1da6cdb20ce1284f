/*
 * Holds a name that is fixed at construction and exposed read-only.
 */
namespace Cysavan.Net.Demo.Examples.Features.CustomFilter
{
	public class RootDataObject
	{
		private readonly string name;

		public RootDataObject(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}
}
