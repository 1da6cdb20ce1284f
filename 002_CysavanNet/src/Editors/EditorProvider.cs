/*
 * Builds two fixed, read-only lists of type editors once, in the static constructor. The system
 * list is found by reflection over the System.Drawing and Windows Forms assemblies. The library
 * list names five editors directly. Each list is filled first and then wrapped in a
 * ReadOnlyCollection, so callers get an IList that rejects Add and Remove.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using Cysavan.Net.Ui;

using Cysavan.Net.Localization;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Cysavan.Net.Editors
{
	public class EditorProvider
	{
		static EditorProvider()
		{
		    _systemEditors = new List<UITypeEditor>();
		    AddEditors(typeof(Font).Assembly, _systemEditors);
			AddEditors(typeof (DockStyle).Assembly, _systemEditors);
			_systemEditors = new ReadOnlyCollection<UITypeEditor>(_systemEditors);

		    _cysavanEditors = new List<UITypeEditor>();
			_cysavanEditors.Add(new AppearanceEditor());
			_cysavanEditors.Add(new BoolEditor());
			_cysavanEditors.Add(new CheckBoxEditor());
			_cysavanEditors.Add(new ConvertibleValueEditor());
			_cysavanEditors.Add(new EnumEditor());
            
            _cysavanEditors = new ReadOnlyCollection<UITypeEditor>(_cysavanEditors);
		}

	    public static IList<UITypeEditor> SystemEditors
		{
			get { return _systemEditors; }
		}

		public static IList<UITypeEditor> CysavanEditors
		{
			get { return _cysavanEditors; }
		}

	    /// <summary>
	    /// Keeps the editor only for public types that carry an EditorAttribute, directly or
	    /// inherited, and whose resolved editor is itself a public type other than the bare
	    /// UITypeEditor base. Duplicates are not filtered, so one editor type can appear once for
	    /// each type that uses it.
	    /// </summary>
	    private static void AddEditors(Assembly assembly, IList<UITypeEditor> editors)
		{
			foreach (Type t in assembly.GetTypes())
			{
				if (t.IsPublic)
				{
					object[] attrs = t.GetCustomAttributes(typeof(EditorAttribute), true);
					if (attrs.Length > 0)
					{
						UITypeEditor editor = TypeDescriptor.GetEditor(t, typeof(UITypeEditor)) as UITypeEditor;

						if (editor != null)
						{
							string name = editor.GetType().FullName;

							if (!string.IsNullOrEmpty(name) && editor.GetType().IsPublic && !Equals(editor.GetType(),
							                                                                   typeof(
							                                                                   	UITypeEditor)))
							{
								editors.Add(editor);
							}
						}
					}
				}
			}
		}

	    private static readonly IList<UITypeEditor> _systemEditors;
    	private static readonly IList<UITypeEditor> _cysavanEditors;
	}
}
