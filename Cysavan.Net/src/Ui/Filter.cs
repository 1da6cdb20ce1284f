/*
 * Wraps a delegate as an IFilter: IsFiltered hands each row to the callback given at construction,
 * and NotifyUpdate raises FilterUpdated so listeners can re-apply the filter. Adding or removing
 * handlers and taking the snapshot before raising all use the same lock object.
 */
namespace Cysavan.Net.Ui {
    using System;

    using Cysavan.Net.Internal;

    public sealed class Filter : IFilter {
        private readonly Callback callback;
        private EventHandler<EventArgs> internalFilterUpdated;
        private readonly Object synchro = new Object();

        public Filter( Callback callback ) {
            if( callback == null ) {
                throw new ArgumentNullException( "callback" );
            }

            this.callback = callback;
        }

        public Boolean IsFiltered( Row row ) {
            return callback.Invoke( row );
        }

        public void NotifyUpdate() {
            EventHandler<EventArgs> callback;
            lock( synchro ) {
                // The handler list is snapshotted under the lock and invoked after leaving it, so
                // handlers never run while the lock is held, and subscriptions changed during the
                // raise don't affect it.
                callback = (internalFilterUpdated != null) ? (EventHandler<EventArgs>)internalFilterUpdated.Clone() : null;
            }

            if( callback != null ) {
                callback.Invoke( this, EventArgs.Empty );
            }
        }

        public event EventHandler<EventArgs> FilterUpdated {
            add {
                lock( synchro ) {
                    internalFilterUpdated += value;
                }
            }
            remove {
                lock( synchro ) {
                    internalFilterUpdated -= value;
                }
            }
        }

        public delegate Boolean Callback( Row row );
    }
}
