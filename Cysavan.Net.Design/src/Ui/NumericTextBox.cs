using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Cysavan.Net.Design.Ui
{
    /// <summary>
    /// Text box for an unsigned number between MinValue and MaxValue, decimal or, with HexDecimal,
    /// hexadecimal. Typing a number in range, or setting Value, raises ValueChanged when the value
    /// differs.
    /// </summary>
    [ToolboxItem(false)]
    [DefaultEvent("ValueChanged")]
    internal class NumericTextBox : TextBox
    {
        private uint _value;
        private uint _minValue;
        private uint _maxValue = UInt32.MaxValue;
        private bool _hexDecimal;

        public event EventHandler<EventArgs> ValueChanged;

        public uint Value
        {
            get { return _value; }
            set
            {
                // Out-of-range values are clamped; the text then shows the value held.
                value = Math.Max(_minValue, Math.Min(_maxValue, value));
                Text = Format(value);
                SetValue(value);
            }
        }

        public uint MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public uint MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        [DefaultValue(false)]
        public bool HexDecimal
        {
            get { return _hexDecimal; }
            set { _hexDecimal = value; }
        }

        private string Format(uint value)
        {
            return _hexDecimal ? value.ToString("X", CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture);
        }

        private void SetValue(uint value)
        {
            if (_value != value)
            {
                _value = value;
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text that is no number, or out of range, is left as typed and changes nothing.
            uint value;
            if (UInt32.TryParse(Text, _hexDecimal ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out value)
                && value >= _minValue && value <= _maxValue)
            {
                SetValue(value);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Only digits (and A-F in hexadecimal mode) and control keys are typed.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar)
                && !(_hexDecimal && Uri.IsHexDigit(e.KeyChar)))
            {
                e.Handled = true;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Leaving the box shows the value held again.
            Text = Format(_value);
        }
    }
}
