/*
 * Builds two read-only editor catalogs once, in the static constructor. The System catalog is
 * discovered by reflection from the assemblies that define Font and DockStyle. The Cysavan catalog
 * is a fixed set of five editors. Both are shared by every caller through static properties, and
 * creating an instance adds nothing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cysavan.Net.Editors
{
    public class EditorProvider
    {
        private static readonly IList<UITypeEditor> _systemEditors;
        private static readonly IList<UITypeEditor> _cysavanEditors;

        static EditorProvider()
        {
            _systemEditors = new List<UITypeEditor>();
            AddEditors(typeof(System.Drawing.Font).Assembly, _systemEditors);
            AddEditors(typeof(System.Windows.Forms.DockStyle).Assembly, _systemEditors);
            // Wrapped after filling so callers cannot change the shared catalog.
            _systemEditors = new ReadOnlyCollection<UITypeEditor>(_systemEditors);

            _cysavanEditors = new List<UITypeEditor>();
            _cysavanEditors.Add(new AppearanceEditor());
            _cysavanEditors.Add(new BoolEditor());
            _cysavanEditors.Add(new CheckBoxEditor());
            _cysavanEditors.Add(new ConvertibleValueEditor());
            _cysavanEditors.Add(new EnumEditor());
            _cysavanEditors = new ReadOnlyCollection<UITypeEditor>(_cysavanEditors);
        }
        public EditorProvider()
        {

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
        /// Keeps the editor TypeDescriptor reports for each public type carrying an
        /// EditorAttribute, when that editor's type is public, has a full name and is not
        /// UITypeEditor itself. Nothing is de-duplicated, so an editor shared by several types is
        /// added once per type.
        /// </summary>
        private static void AddEditors(Assembly assembly, IList<UITypeEditor> editors)
        {
            foreach (var t in assembly.GetTypes())
            {
                if (t.IsPublic)
                {
                    var attrs = t.GetCustomAttributes(typeof(EditorAttribute), true);
                    if (attrs.Length > 0)
                    {
                        var editor = TypeDescriptor.GetEditor(t, typeof(UITypeEditor)) as UITypeEditor;
                        if (editor != null)
                        {
                            var name = editor.GetType().FullName;
                            if (!String.IsNullOrEmpty(name)
                                && editor.GetType().IsPublic
                                && !object.Equals(editor.GetType(), typeof(UITypeEditor)))
                            {
                                editors.Add(editor);
                            }
                        }
                    }
                }
            }
        }
    }
}
