/*
 * Tags a class with a name and a group, set once by the constructor and then only readable; values
 * are kept as given, null included.
 */
using System;

namespace Cysavan.Net.Demo.Internal {
    /// <summary>
    /// A class can carry at most one, and classes derived from it do not inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ExampleAttribute : Attribute {
        private readonly string _name;
        private readonly string _group;

        public ExampleAttribute(string name, string group) {
            _name = name;
            _group = group;
        }

        public string Name {
            get { return _name; }
        }

        public string Group {
            get { return _group; }
        }
    }
}
