/*
 * A Node subclass that declares nothing beyond an empty, parameterless constructor.
 */
namespace Cysavan.Net.Internal
{
    internal class EmptyNode : Node
    {
        public EmptyNode()
        {
        }
    }
}
