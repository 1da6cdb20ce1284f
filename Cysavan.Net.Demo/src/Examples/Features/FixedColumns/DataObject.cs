/*
 * Row object for the grid that exposes ten read-only integers under field ids Id0 to Id9. The
 * constructor fills each one once from a shared Random, using a per-field upper bound. Nothing
 * changes them afterwards.
 */
using System;

using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Features.FixedColumns {
	public class DataObject {
		private int value0;
		private int value1;
		private int value2;
		private int value3;
		private int value4;
		private int value5;
		private int value6;
		private int value7;
		private int value8;
		private int value9;

		public DataObject(Random r) {
			// With a null Random every value stays at its default of 0.
			if(r != null) {
				// Random.Next never returns a negative number, so each value lies in 0 to bound
				// minus one. For example, value0 is 0..29 and value9 is 0..999.
				value0 = r.Next() % 30;
				value1 = r.Next() % 100;
				value2 = r.Next() % 200;
				value3 = r.Next() % 400;
				value4 = r.Next() % 30;
				value5 = r.Next() % 600;
				value6 = r.Next() % 30;
				value7 = r.Next() % 800;
				value8 = r.Next() % 900;
				value9 = r.Next() % 1000;
			}
		}

		[Field("Id0")]
		public int Value0 {
			get { return value0; }
		}

		[Field("Id1")]
		public int Value1 {
			get { return value1; }
		}

		[Field("Id2")]
		public int Value2 {
			get { return value2; }
		}

		[Field("Id3")]
		public int Value3 {
			get { return value3; }
		}

		[Field("Id4")]
		public int Value4 {
			get { return value4; }
		}

		[Field("Id5")]
		public int Value5 {
			get { return value5; }
		}

		[Field("Id6")]
		public int Value6 {
			get { return value6; }
		}

		[Field("Id7")]
		public int Value7 {
			get { return value7; }
		}

		[Field("Id8")]
		public int Value8 {
			get { return value8; }
		}

		[Field("Id9")]
		public int Value9 {
			get { return value9; }
		}
	}
}
