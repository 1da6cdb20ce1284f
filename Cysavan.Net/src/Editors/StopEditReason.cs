namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Tells why editing of a cell stopped.
    /// </summary>
    public enum StopEditReason
    {
        /// <summary>
        /// No reason is known yet.
        /// </summary>
        Undefined,
        /// <summary>
        /// The Enter key was pressed.
        /// </summary>
        Enter,
        /// <summary>
        /// The Escape key was pressed.
        /// </summary>
        Escape,
        /// <summary>
        /// The edit failed with an exception.
        /// </summary>
        Exception,
        /// <summary>
        /// The editor lost the focus.
        /// </summary>
        KillFocus,
        /// <summary>
        /// The left mouse button was pressed outside the editor.
        /// </summary>
        LButtonOutsideClick,
        /// <summary>
        /// The middle mouse button was pressed outside the editor.
        /// </summary>
        MButtonOutsideClick,
        /// <summary>
        /// The right mouse button was pressed outside the editor.
        /// </summary>
        RButtonOutsideClick,
        /// <summary>
        /// A value was picked from the editor's list.
        /// </summary>
        SelectValue,
        /// <summary>
        /// Shift+Tab was pressed: the edit moves to the previous cell.
        /// </summary>
        ShiftTab,
        /// <summary>
        /// Tab was pressed: the edit moves to the next cell.
        /// </summary>
        Tab,
        /// <summary>
        /// The editor or the user code ended the edit.
        /// </summary>
        UserStop,
    }
}
