/*
 * Reports how a drag started from a grid ended: the source grid and the effect finally applied,
 * both fixed at construction and read-only afterwards.
 */
namespace Cysavan.Net.Ui {
    using System;
    using System.Windows.Forms;

    using Cysavan.Net.Internal;

    public sealed class DragContentEndEventArgs : EventArgs {
        private readonly Grid _source;
        private readonly DragDropEffects _finalEffect;

        public DragContentEndEventArgs( Grid source, DragDropEffects finalEffect ) {
            this._source = source;
            this._finalEffect = finalEffect;
        }

        public Grid Source {
            get { return _source; }
        }

        public DragDropEffects FinalEffect {
            get { return _finalEffect; }
        }
    }
}
