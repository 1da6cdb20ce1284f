using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;

namespace Cysavan.Wpf.Grid.Demo.Internal
{
	/// <summary>
	/// This class can be used to create new <see cref="Control"/> instance by
	/// using parameterless constructor of it. 
	/// </summary>
	public class Example : INotifyPropertyChanged
	{
		private readonly string _name;
		private readonly string _description;
		private bool _isSelected;
		private readonly ConstructorInfo _constructor;

		/// <summary>Name of example that serves in search purposes</summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>Description of example, should link to resource</summary>
		public string Description
		{
			get
			{
				// Looked up on every read, so a change of Resources.Culture shows on the next
				// read.
				string description = Properties.Resources.ResourceManager.GetString(_description, Properties.Resources.Culture);

				// A key with no resource entry is shown bracketed, so "GridIntro" becomes
				// "[GridIntro]".
				if (String.IsNullOrEmpty(description) && !String.IsNullOrEmpty(_description))
				{
					description = String.Format("[{0}]", _description);
				}

				return description;
			}
		}

		/// <summary>Creates <see cref="Control"/> based on constructor given at creation</summary>
		/// <returns><see cref="Control"/> created by constructor or null if it's impossible</returns>
		public Control CreateControl()
		{
			// Each call builds a new control instance.
			return _constructor != null ? (Control) _constructor.Invoke(Type.EmptyTypes) : null;
		}

		/// <summary>Constructs new instance of <see cref="Example"/></summary>
		/// <param name="name">Example name</param>
		/// <param name="description">Example description</param>
		/// <param name="exampleType">Type of <see cref="Control"/> for this example</param>
		public Example(string name, string description, Type exampleType)
		{
			_name        = name;
			_description = description;
			// Resolved once here. It is null unless the type has a public parameterless
			// constructor, and then CreateControl returns null.
			_constructor = exampleType.GetConstructor(Type.EmptyTypes);
		}

		/// <summary>Indicates whether this example is visible (matches search criteria)</summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				// Raised on every set, even when the value is unchanged.
				_isSelected = value;

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
