/*
 * Holds a name fixed at construction and exposes it read-only; nothing else is stored.
 */
namespace Cysavan.Net.Demo.Examples.Features.SharedData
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
