/*
 * Exposes one property of a fixed row object as a data field, taking its metadata from a property
 * descriptor. Reads and writes of Value go through that descriptor against the stored object.
 * Change notification goes back to the owning row accessor. No editor is supplied and the field is
 * never composite.
 */
namespace Cysavan.Net.Data
{
  using System;
  using Cysavan.Net.Formats;
  using System.ComponentModel;
  using System.Drawing.Design;

  internal sealed class DataRowField  : IDataField
  {
    private readonly DataRowAccessor _dataAccessor;
    /// <summary>
    /// The object against which the descriptor gets and sets this field's value.
    /// </summary>
    private readonly ICustomTypeDescriptor _dataObject;
    private readonly DataObjectPropertyDescriptor _rowDescriptor;

    public DataRowField(DataRowAccessor dataAccessor, DataObjectPropertyDescriptor descriptor, ICustomTypeDescriptor dataObject)
    {
      _dataAccessor = dataAccessor;
      _rowDescriptor = descriptor;
      _dataObject = dataObject;
    }

    public string Id
    {
      get { return _rowDescriptor.Id; }
    }

    public int Index
    {
      get { return _rowDescriptor.Index; }
    }

    public string DisplayName
    {
      get { return _rowDescriptor.DisplayName; }
    }

    public string Description
    {
      get { return _rowDescriptor.Description; }
    }

    public IFormat Format
    {
      get { return _rowDescriptor.Format; }
    }

    public bool Browsable
    {
      get { return _rowDescriptor.Browsable; }
    }

    public bool Bindable
    {
      get { return _rowDescriptor.Bindable; }
    }

    public bool Readonly
    {
      get { return _rowDescriptor.Readonly; }
    }

    public Type FieldType
    {
      get
      {
        // Returns null when the descriptor or its underlying PropertyDescriptor is absent; the
        // other members dereference _rowDescriptor without this check.
        var descriptor = (_rowDescriptor != null ? _rowDescriptor.PropertyDescriptor : null);
        if (descriptor == null) return null;
        return descriptor.PropertyType;
      }
    }

    public UITypeEditor Editor
    {
      get { return null; }
    }

    public IDataAccessor DataAccessor
    {
      get { return _dataAccessor; }
    }

    public object Value
    {
      get { return _rowDescriptor.GetValue(_dataObject); }
      // Setting raises no change event here; NotifyUpdate is what reports the field to the
      // accessor.
      set { _rowDescriptor.SetValue(_dataObject,value); }
    }

    public bool IsComposite
    {
      get { return false; }
    }

    public bool IsHierarchical
    {
      get { return _rowDescriptor.IsHierarchical; }
    }

    public void NotifyUpdate()
    {
      // Passes this field instance, so the accessor's event identifies which field changed.
      _dataAccessor.FireFieldChanged(this);
    }
  }
}
