/*
 * Carries the state of a drag about to start from a grid, so event handlers can adjust it before
 * the drag begins. The constructor takes the allowed effects from the grid's drag-and-drop
 * settings. Handlers may then narrow or widen those effects, replace the rows being dragged, set
 * Cancel, or supply the object to send through Data.
 */
namespace Cysavan.Net.Ui {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Data;
    using Internal;

    public sealed class DragContentBeginEventArgs : EventArgs {
        private readonly Grid _source;
        private DragDropEffects _allowedEffects;
        private Boolean _cancel;
        private Object _data;
        private IEnumerable<Row> _content;

        internal DragContentBeginEventArgs( Grid source, IEnumerable<Row> content ) {
            this._source = source;
            this._allowedEffects = source.DragAndDrop.AllowedDragEffects;
            this._content = content;
        }

        public Grid Source {
            get { return _source; }
        }

        public DragDropEffects AllowedEffects {
            get { return _allowedEffects; }
            set { _allowedEffects = value; }
        }

        public Boolean Cancel {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public IEnumerable<Row> Content {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Set the object you want to send.
        /// </summary>
        public Object Data {
            get { return _data; }
            set {
                // Null is rejected, so once a handler has set a payload it can be replaced but
                // never cleared back to null.
                if( value == null ) {
                    throw new ArgumentNullException( "value" );
                }

                _data = value;
            }
        }
    }
}
