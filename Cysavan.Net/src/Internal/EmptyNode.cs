/*
 * A Node subclass that adds no members beyond a parameterless constructor.
 */
using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Internal {
        internal class EmptyNode: Node {
                
                public EmptyNode() {
                }
        }
}
