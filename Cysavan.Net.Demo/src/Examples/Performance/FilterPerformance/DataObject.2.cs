/*
 * Holds ten random integers fixed at construction, exposes each as a read-only property tagged
 * with a field id, and returns a getter for a requested field id. GetGetter matches an
 * IDataField's Id against the same strings used in the FieldAttribute tags and builds a
 * ValueGetter from the matching value.
 */
using System;
using System.Windows.Forms;

using System.Reflection.Emit;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;
using Cysavan.Net.Drawing;
using Cysavan.Net.Localization;
using Cysavan.Net.Scroll;

namespace Cysavan.Net.Demo.Examples.Performance.FilterPerformance
{
    public class DataObject
        : IGetAccelerator
    {
        /// <summary>
        /// Each value is r.Next() modulo a bound, so it falls between 0 and bound-1 because Next()
        /// is never negative; for example, Next() = 1234 gives value0 = 1234 % 30 = 4. With a null
        /// Random, every value stays 0.
        /// </summary>
        public
        DataObject (Random r)
        {
            if (r != null)
            {
                this.value0 = r.Next() % 30;
                this.value1 = r.Next() % 100;
                this.value2 = r.Next() % 200;

                this.value3 = r.Next() % 400;
                this.value4 = r.Next() % 30;
                this.value5 = r.Next() % 600;

                this.value6 = r.Next() % 30;
                this.value7 = r.Next() % 800;
                this.value8 = r.Next() % 900;

                this.value9 = r.Next() % 1000;
            }
        }

        /// <summary>
        /// Assigned only in the constructor, so every getter built later reads the same number.
        /// </summary>
        private readonly int value0;
        private readonly int value1;
        private readonly int value2;
        private readonly int value3;
        private readonly int value4;
        private readonly int value5;
        private readonly int value6;
        private readonly int value7;
        private readonly int value8;
        private readonly int value9;

        /// <summary>
        /// These ids must match the case labels in GetGetter, and changing one without the other
        /// makes GetGetter return null for that field.
        /// </summary>
        [FieldAttribute("Id0")]
        public int Value0 { get { return this.value0; } }
        [FieldAttribute("Id1")]
        public int Value1 { get { return this.value1; } }
        [FieldAttribute("Id2")]
        public int Value2 { get { return this.value2; } }
        [FieldAttribute("Id3")]
        public int Value3 { get { return this.value3; } }
        [FieldAttribute("Id4")]
        public int Value4 { get { return this.value4; } }
        [FieldAttribute("Id5")]
        public int Value5 { get { return this.value5; } }
        [FieldAttribute("Id6")]
        public int Value6 { get { return this.value6; } }
        [FieldAttribute("Id7")]
        public int Value7 { get { return this.value7; } }
        [FieldAttribute("Id8")]
        public int Value8 { get { return this.value8; } }
        [FieldAttribute("Id9")]
        public int Value9 { get { return this.value9; } }

        /// <summary>
        /// A new ValueGetter is built on each call from the property's value, and a null field
        /// throws NullReferenceException when Id is read.
        /// </summary>
        public
        IGetter GetGetter (IDataField field)
        {
            switch (field.Id)
            {
                case "Id0": return new ValueGetter (this.Value0);
                case "Id1": return new ValueGetter (this.Value1);
                case "Id2": return new ValueGetter (this.Value2);
                case "Id3": return new ValueGetter (this.Value3);
                case "Id4": return new ValueGetter (this.Value4);
                case "Id5": return new ValueGetter (this.Value5);
                case "Id6": return new ValueGetter (this.Value6);
                case "Id7": return new ValueGetter (this.Value7);
                case "Id8": return new ValueGetter (this.Value8);
                case "Id9": return new ValueGetter (this.Value9);
                // Unknown ids get null, including ids that differ only in casing such as "id0",
                // because string switch matching is case-sensitive.
                default   : return null;
            }
        }
    }
}
