/*
 * Holds one name, set once in the constructor and read back through Name.
 */
namespace Cysavan.Net.Demo.Examples.Features.Filter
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
