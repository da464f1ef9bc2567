/*
 * Holds an ID counter as an item: a header followed by an int id and a fixed array of 32 ints. The
 * parameterless constructor grows Header.size by the marshalled payload size. The byte constructor
 * skips the header bytes and unmarshals the rest. GetBytes writes the header and then the payload.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
	public class IDCounter : ItemHeader
	{
		public StructIDCounter Counter;
		#region constructors
		internal IDCounter()
		{
			Init();
			// Computed after Init has allocated the 32-element array, giving 4 + 32 × 4 = 132
			// bytes.
			Header.size += (ushort)Marshal.SizeOf(Counter);
		}

		internal IDCounter(byte[] data) : base(data)
		{
			// Init also forces Header.type to ID_Counter whatever the parsed header held.
			Init();
			data = data.Skip(Marshal.SizeOf<StructItemHeader>()).ToArray();
			Counter = FromBytes<StructIDCounter>(data);
		}
		#endregion

		#region methods
		internal override byte[] GetBytes()
		{
			return base.GetBytes().Concat(GetBytes(Counter)).ToArray();
		}
		#endregion

		#region overrides
		public override string ToString()
		{
			return $"{base.ToString()}{Environment.NewLine}" +
				$"IDCounter: {Counter.id} + 32 Counter";
		}
		#endregion

		private void Init()
		{
			Counter = new StructIDCounter();
			Header.type = ItemType.ID_Counter;
			Counter.id = 0;
			// The array must hold 32 elements to match SizeConst for marshalling.
			Counter.counter = new int[32];
		}

		#region subclasses + structs
		public struct StructIDCounter
		{
			public int id;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public int[] counter;

			public override string ToString()
			{
				var res = "";
				// Reads exactly 32 entries and inserts a newline after every 8th, giving four
				// rows.
				for (int i = 0; i < 32; i++)
				{
					res += $"{i}: {counter[i]}; ";
					if ((i + 1) % 8 == 0)
					{
						res += Environment.NewLine;
					}
				}
				// TrimEnd drops the trailing "; " and the final newline left after entry 31.
				return $"Counter ID: {id}{Environment.NewLine}{res.TrimEnd()}";
			}
		}
		#endregion
	}
}
