/*
 * Holds two observable grid blinking options: an on/off switch that defaults to on, and a duration
 * that defaults to two seconds. Each setter compares against the stored value first, so assigning
 * an equal value raises nothing. A real change raises PropertyChanged with a cached static
 * argument object. Clone copies both backing fields into a new instance that has no subscribers.
 * ShouldSerializeDuration lets designer serialization skip the duration while it still equals the
 * default.
 */
using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    [Category("GridCotrol settings")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridControlBlinkingSettings : INotifyPropertyChanged
    {
        internal static readonly TimeSpan DefaultDuration = TimeSpan.FromSeconds(2);

        internal static readonly PropertyChangedEventArgs EnabledEnevtArgs = new PropertyChangedEventArgs(nameof(Enabled));
        /// <summary>
        /// The event carries the property name "Duration", which is what listeners and bindings
        /// match on, not this field's name.
        /// </summary>
        internal static readonly PropertyChangedEventArgs IntervalEnevtArgs = new PropertyChangedEventArgs(nameof(Duration));

        private bool _enabled = true;
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                FireNotifyPropertyChanged(EnabledEnevtArgs);
            }
        }

        private TimeSpan _duration = DefaultDuration;
        /// <summary>
        /// This string must stay in step with DefaultDuration; it parses as zero hours, zero
        /// minutes and two seconds.
        /// </summary>
        [DefaultValue(typeof (TimeSpan), "00:00:02")]
        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                if (_duration == value)
                    return;
                _duration = value;
                FireNotifyPropertyChanged(IntervalEnevtArgs);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void FireNotifyPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same value,
            // even if a handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        public object Clone()
        {
            GridControlBlinkingSettings clone = new GridControlBlinkingSettings
                {
                    _enabled = _enabled,
                    _duration = _duration
                };

            return clone;
        }

        internal bool ShouldSerializeDuration()
        {
            return !Equals(DefaultDuration, _duration);
        }
    }
}
