/*
 * Picks the UITypeEditor used to edit a value or type in place. GetEditor(Type) unwraps
 * Nullable<T> to its underlying type and maps the type through GetEditorFromType on every call,
 * with no caching. GetEditor(object) first asks TypeDescriptor for an editor declared on the
 * value, then falls back to the same type mapping, and caches the result per runtime type in a
 * shared dictionary. GetEditorFromType returns null when no rule matches, so callers must handle a
 * missing editor.
 */
using System;
using System.Drawing.Design;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using Cysavan.Net.Ui;
using Cysavan.Net.Data;

using Cysavan.Net.Editors;

namespace Cysavan.Net.Internal.EditInPlace {

    internal static class UITypeEditorFactory {
        
        /// <summary>
        /// Cache of editors keyed by the value's runtime type. A null editor is stored too, so a
        /// type with no editor is not looked up again. The field is set to null while one caller
        /// holds the dictionary.
        /// </summary>
        private static Dictionary<Type, UITypeEditor> editors = new Dictionary<Type, UITypeEditor>();
        
        internal static UITypeEditor GetEditor(Type type) {
                
                if (type != null) {
                    
                    // For int? the generic argument int is used, so a nullable field gets the same
                    // editor as its underlying type.
                    if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Nullable<>))) {
                        var subType = type.GetGenericArguments()[0];
                        if (subType != null) {
                            return GetEditorFromType(subType);
                        }
                    } else {
                        return GetEditorFromType(type);
                    }
                }

                return null;
        }

        /// <summary>
        /// Takes sole ownership of the cache by swapping null into the shared field, and puts the
        /// dictionary back before returning or rethrowing.
        /// </summary>
        internal static UITypeEditor GetEditor(object value) {
                
                var edtors = Interlocked.Exchange(ref editors, null);
                // Another caller holds the dictionary, so this keeps swapping until it is
                // returned; it spins rather than blocking.
                while (edtors == null) { edtors = Interlocked.Exchange(ref editors, null); }
                
                UITypeEditor editor;
                if (value != null) {
                        
                        // A cache hit skips TypeDescriptor entirely, so every later value of the
                        // same runtime type gets the editor chosen for the first one.
                        if (!edtors.TryGetValue(value.GetType(), out editor)) {
                                
                                try {
                                    
                                        // An editor declared for the value through TypeDescriptor
                                        // wins over the built-in type rules.
                                        editor = TypeDescriptor.GetEditor(value, typeof(UITypeEditor)) as UITypeEditor;
                                        
                                        if (editor == null) {
                                                editor = GetEditorFromType(value.GetType());
                                        }
                                        
                                        edtors.Add(value.GetType(), editor);
                                } catch  {
                                        // Restoring the dictionary before rethrowing keeps later
                                        // callers from spinning forever on a null field.
                                        Interlocked.Exchange(ref editors, edtors);
                                        throw ;
                                }
                        }
                } else {
                        // A null value has no type to look up, so it gets a fresh
                        // ConvertibleValueEditor that is not cached.
                        editor = new ConvertibleValueEditor();
                }

                Interlocked.Exchange(ref editors, edtors);
                
                return editor;
        }

        /// <summary>
        /// Rules are checked in order, and the order matters: string implements IEnumerable, so
        /// testing it first keeps strings away from the EnumerableEditor. Apart from the shared
        /// default string editor, each call creates a new editor instance.
        /// </summary>
        private static UITypeEditor GetEditorFromType(Type type) {
                
                UITypeEditor editor = null;
                
                if (type == typeof(string) || type == typeof(StringBuilder)) {
                        editor = Grid.Impl.DefaultStringEditor;
                } else if (type == typeof(bool)) {
                        editor = new BoolEditor();
                } else if (type.IsEnum) {
                        editor = new EnumEditor();
                } else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type)) {
                        editor = new EnumerableEditor(false);
                } else if (typeof(DBNull).IsAssignableFrom(type)) {
                        editor = new ConvertibleValueEditor();
                } else {
                        
                        // Last resort: any type whose converter can parse a string is edited as
                        // text; otherwise null is returned.
                        var converter = TypeDescriptor.GetConverter(type);
                        if (converter != null && converter.CanConvertFrom(typeof(string))) {
                                editor = new ConvertibleValueEditor();
                        }
                }

                return editor;
        }        
    }
}
