/*
 * Holds ten integer fields, each filled with a random value when the object is built and read or
 * written through a matching property.
 */
using System;

namespace Cysavan.Net.Grid.Benchmark {
	
	sealed class DataObject {
		
		/// <summary>
		/// One generator is shared by every instance, so all objects draw their values from a
		/// single sequence.
		/// </summary>
		static readonly Random random = new Random();

		int value0;
		int value1;
		int value2;
		int value3;
		int value4;
		int value5;
		int value6;
		int value7;
		int value8;
		int value9;

		/// <summary>
		/// Random.Next returns a non-negative int below int.MaxValue, so each field starts between
		/// 0 and 2147483646.
		/// </summary>
		public DataObject() {
			value0 = random.Next();
			value1 = random.Next();
			value2 = random.Next();
			value3 = random.Next();
			value4 = random.Next();
			value5 = random.Next();
			value6 = random.Next();
			value7 = random.Next();
			value8 = random.Next();
			value9 = random.Next();
		}

		/// <summary>
		/// Setters accept any int, including negative values the constructor never produces.
		/// </summary>
		public int Value0 { get { return value0; } set { value0 = value; } }
		public int Value1 { get { return value1; } set { value1 = value; } }
		public int Value2 { get { return value2; } set { value2 = value; } }
		public int Value3 { get { return value3; } set { value3 = value; } }
		public int Value4 { get { return value4; } set { value4 = value; } }
		public int Value5 { get { return value5; } set { value5 = value; } }
		public int Value6 { get { return value6; } set { value6 = value; } }
		public int Value7 { get { return value7; } set { value7 = value; } }
		public int Value8 { get { return value8; } set { value8 = value; } }
		public int Value9 { get { return value9; } set { value9 = value; } }
	}
}
