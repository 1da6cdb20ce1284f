using System;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.ValidateCell"/> event.
    /// </summary>
    public sealed class ValidateCellEventArgs : EventArgs
    {
        private readonly Grid _grid;
        private readonly Cell _cell;
        private readonly object _value;
        private readonly Exception _exception;
        private string _errorText;
        private ValidateCellAction _action = ValidateCellAction.ApplyValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateCellEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that the cell belongs to.</param>
        /// <param name="cell">The <see cref="Cell"/> being edited.</param>
        /// <param name="errorText">The text of the validation error.</param>
        /// <param name="value">The new value of the cell.</param>
        public ValidateCellEventArgs(Grid grid, Cell cell, string errorText, object value)
            : this(grid, cell, errorText, value, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateCellEventArgs"/>.
        /// </summary>
        /// <param name="grid">The <see cref="Grid"/> that the cell belongs to.</param>
        /// <param name="cell">The <see cref="Cell"/> being edited.</param>
        /// <param name="errorText">The text of the validation error.</param>
        /// <param name="value">The new value of the cell.</param>
        /// <param name="exception">The exception thrown while the value was applied.</param>
        public ValidateCellEventArgs(Grid grid, Cell cell, string errorText, object value, Exception exception)
        {
            _grid = grid;
            _cell = cell;
            _errorText = errorText;
            _value = value;
            _exception = exception;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateCellEventArgs"/> from an earlier validation
        /// of the same cell and the exception thrown after it.
        /// </summary>
        /// <param name="context">The earlier validation.</param>
        /// <param name="exception">The exception thrown while the value was applied.</param>
        public ValidateCellEventArgs(ValidateCellEventArgs context, Exception exception)
            : this(context._grid, context._cell, context._errorText, context._value, exception)
        {
            _action = context._action;
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets the cell being edited.
        /// </summary>
        public Cell Cell => _cell;

        /// <summary>
        /// Gets the new value of the cell.
        /// </summary>
        public object Value => _value;

        /// <summary>
        /// Gets the exception thrown while the value was applied, if any.
        /// </summary>
        public Exception Exception => _exception;

        /// <summary>
        /// Gets or sets the text of the validation error that the cell shows.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }
            set { _errorText = value; }
        }

        /// <summary>
        /// Gets or sets what the grid does with the value: apply it, restart or stop editing.
        /// </summary>
        public ValidateCellAction Action
        {
            get { return _action; }
            set { _action = value; }
        }
    }
}
