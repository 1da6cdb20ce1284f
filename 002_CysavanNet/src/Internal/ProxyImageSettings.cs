/*
 * Presents image settings whose Padding, Alignment and Stretch read through to a base settings
 * object until one of them is set locally, after which the inherited storage is used. The first
 * set copies all three base values into local storage, so overriding one property fixes the other
 * two at the base values of that moment. Each changed value, and each Update(ImageSettings) call,
 * invokes the optional callback. The ShouldSerialize methods report a property only when it is
 * overridden and differs from the base.
 */
using System;
using Cysavan.Net.Ui;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Internal
{
    internal sealed class ProxyImageSettings : ImageSettings
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyImageSettings"/> class.
        /// </summary>
        /// <param name="baseSettings">The base settings.</param>
        /// <param name="callBack">The call back.</param>
        public ProxyImageSettings(ImageSettings baseSettings, CallBack callBack)
        {
            // The base settings are required; the callback may be null.
            if (baseSettings == null)
            {
                throw new ArgumentNullException("baseSettings");
            }

            _callBack = callBack;
            _baseSettings = baseSettings;
        }

        #endregion

        public override Padding Padding
        {
            get
            {
                return _setCalled ? base.Padding : _baseSettings.Padding;
            }

            set
            {
                // The base values are copied before the comparison, so a set to the value already
                // shown changes nothing and skips the callback.
                Update();

                if (!Equals(base.Padding, value))
                {
                    base.Padding = value;
                    if (_callBack != null) _callBack.Invoke();
                }
            }
        }

        public override ContentAlignment Alignment
        {
            get
            {
                return _setCalled ? base.Alignment : _baseSettings.Alignment;
            }

            set
            {
                Update();

                if (!Equals(base.Alignment, value))
                {
                    base.Alignment = value;
                    if (_callBack != null) _callBack.Invoke();
                }
            }
        }

        public override ImageStretch Stretch
        {
            get
            {
                return _setCalled ? base.Stretch : _baseSettings.Stretch;
            }

            set
            {
                Update();

                if (!Equals(base.Stretch, value))
                {
                    base.Stretch = value;
                    if (_callBack != null) _callBack.Invoke();
                }
            }
        }

        /// <summary>
        /// Passing null copies the current base values and returns to reading through the base. Any
        /// other value copies that value's settings and keeps them as local overrides. In both
        /// cases the callback runs, even when nothing changed.
        /// </summary>
        internal void Update(ImageSettings newSettings)
        {
            if (newSettings == null)
            {
                base.Padding = _baseSettings.Padding;
                base.Alignment = _baseSettings.Alignment;
                base.Stretch = _baseSettings.Stretch;
                _setCalled = false;
            }
            else
            {
                base.Padding = newSettings.Padding;
                base.Alignment = newSettings.Alignment;
                base.Stretch = newSettings.Stretch;
                _setCalled = true;
            }

            if (_callBack != null) _callBack.Invoke();
        }

        /// <summary>
        /// Copies the base values only on the first local set; later sets keep the earlier
        /// overrides.
        /// </summary>
        private void Update()
        {
            if (!_setCalled)
            {
                base.Padding = _baseSettings.Padding;
                base.Alignment = _baseSettings.Alignment;
                base.Stretch = _baseSettings.Stretch;
            }
            _setCalled = true;
        }

        /// <summary>
        /// Under the ShouldSerialize naming pattern, a property is persisted only when it is
        /// overridden and differs from the base value.
        /// </summary>
        private bool ShouldSerializePadding()
        {
            return _setCalled && !Equals(base.Padding, _baseSettings.Padding);
        }

        private bool ShouldSerializeAlignment()
        {
            return _setCalled && !Equals(base.Alignment, _baseSettings.Alignment);
        }

        private bool ShouldSerializeStretch()
        {
            return _setCalled && !Equals(base.Stretch, _baseSettings.Stretch);
        }

        public delegate void CallBack();

        private readonly CallBack _callBack;
        private readonly ImageSettings _baseSettings;
        /// <summary>
        /// While this is false, every getter reads from _baseSettings.
        /// </summary>
        private bool _setCalled;
    }
}
