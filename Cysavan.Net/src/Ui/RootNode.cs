/*
 * Node subclass holding a dispatcher, which must be non-null, and a private context, which is
 * accepted even when null; both are fixed at construction.
 */
using System;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Ui
{
    internal class RootNode : Node
    {
        internal readonly IDispatcher _dispatcher;
        internal readonly PrivateContext _privateContext;

        public RootNode( PrivateContext privateContext, IDispatcher dispatcher )
        {
            if( dispatcher == null ) { throw new ArgumentNullException( "dispatcher" ); }
            _privateContext = privateContext;
            _dispatcher = dispatcher;
        }
    }
}
