/*
 * Declares the contracts through which a data object exposes its fields. An accessor enumerates
 * IDataField entries, finds them by string id or by index, reports whether it supports identifiers
 * and change notifications, and raises FieldChanged. Each field carries its display metadata,
 * converter, type and flags, plus a settable Value, and links back to its IDataAccessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;

namespace Cysavan.Wpf.Data
{
    #region IDataAccessor

    /// <summary>
    /// Contract to get the data fields of a data object.
    /// </summary>
    public interface IDataAccessor : IEnumerable<IDataField>, IEnumerable
    {
        IDataField this[string id] { get; }
        IDataField this[int index] { get; }
        bool SupportsIdentifiers { get; }
        bool SupportsNotifications { get; }
        IList<IDataField> HierarchicalFields { get; }
        int Count { get; }
        object DataObject { get; }

        event EventHandler<FieldChangedEventArgs> FieldChanged;
    }

    #endregion

    #region IDataField

    /// <summary>
    /// Contract for a single field of a data object.
    /// </summary>
    public interface IDataField
    {
        string Id { get; }
        int Index { get; }
        string DisplayName { get; }
        string Description { get; }
        IValueConverter ValueConverter { get; }
        bool Browsable { get; }
        bool Bindable { get; }
        bool Readonly { get; }
        Type FieldType { get; }
        IDataAccessor DataAccessor { get; }
        bool IsComposite { get; }
        bool IsHierarchical { get; }
        object Value { get; set; }

        void NotifyUpdate();
    }

    #endregion
}
