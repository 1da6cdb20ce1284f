using System;

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// Describes one listed example: the attribute it carries and the control type it is built
    /// from. The examples list keeps it in the example row's Tag.
    /// </summary>
    public sealed class ExampleInfo
    {
        private readonly ExampleAttribute metaData;
        private readonly Type exampleType;

        public ExampleInfo(ExampleAttribute metaData, Type exampleType)
        {
            this.metaData = metaData;
            this.exampleType = exampleType;
        }

        /// <summary>
        /// Returns the attribute of this example (name, group, content document)
        /// </summary>
        public ExampleAttribute MetaData
        {
            get { return metaData; }
        }

        /// <summary>
        /// Returns the control type that shows this example
        /// </summary>
        public Type ExampleType
        {
            get { return exampleType; }
        }
    }
}
