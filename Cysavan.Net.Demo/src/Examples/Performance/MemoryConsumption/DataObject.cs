/*
 * Carries ten readonly integers that are set once in the constructor and exposed under Field ids
 * Id0 to Id9, with no setters, so each instance is immutable after construction.
 */
using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Performance.MemoryConsumption
{
	#region Data object class

	// --
	public sealed class DataObject
	{
		// --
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

		// --
		public DataObject(Random r)
		{
			// A null Random leaves all ten values at 0.
			if (r != null)
			{
				// These values are not reduced, so each spans the full range of Random.Next, from
				// 0 up to but not including int.MaxValue.
				value0 = r.Next();
				value1 = r.Next();
				value2 = r.Next();
				value3 = r.Next();
				value4 = r.Next();
				value5 = r.Next();
				value6 = r.Next();
				value7 = r.Next();
				value8 = r.Next();
				value9 = r.Next();
			}
		}

		// --
		[Field("Id0")]
		public int Value0
		{
			get { return value0; }
		}

		// --
		[Field("Id1")]
		public int Value1
		{
			get { return value1; }
		}

		// --
		[Field("Id2")]
		public int Value2
		{
			get { return value2; }
		}

		// --
		[Field("Id3")]
		public int Value3
		{
			get { return value3; }
		}

		// --
		[Field("Id4")]
		public int Value4
		{
			get { return value4; }
		}

		// --
		[Field("Id5")]
		public int Value5
		{
			get { return value5; }
		}

		// --
		[Field("Id6")]
		public int Value6
		{
			get { return value6; }
		}

		// --
		[Field("Id7")]
		public int Value7
		{
			get { return value7; }
		}

		// --
		[Field("Id8")]
		public int Value8
		{
			get { return value8; }
		}

		// --
		[Field("Id9")]
		public int Value9
		{
			get { return value9; }
		}
	}

	#endregion
}
