/*
 * One hop in a mux path: a PCA9546A multiplexer at a bus address, with the control byte that opens
 * the wanted port and the byte written on the way back out. Enter and Leave each write one of
 * these bytes to the mux. Equality depends on address, enter and leave only.
 */
#region Using directives

using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Cards.Modules.Interfaces;
using System;
using System.Collections.Generic;

#endregion Using directives

namespace PELRERIO.Cards.Path
{
	/// <summary>
	/// Provides a data structure to handle an CYNOTEC module's I<sup>2</sup>C muxer systems.
	/// </summary>
	internal class I2CPathElement : ICloneable
	{
		/// <summary>
		/// Created once per element and reused by every Enter and Leave.
		/// </summary>
		private PCA9546A muxer;
		internal readonly byte leave;
		internal readonly byte enter;
		private readonly II2CModule i2CModule;
		internal readonly byte address;

		public I2CPathElement(II2CModule i2CModule, byte address, byte enter, byte leave)
		{
			this.muxer = new PCA9546A(i2CModule, address);
			this.i2CModule = i2CModule;
			this.address = address;
			this.leave = leave;
			this.enter = enter;
		}

		public void Enter()
		{
			// Writes the stored enter byte to the mux; nothing is read back here.
			this.muxer.Set(this.enter);
		}

		public void Leave()
		{
			this.muxer.Set(this.leave);
		}

		public override string ToString()
		{
			return string.Format("Address: 0x{0:X2}, Enter: 0x{1:X2}, Leave: 0x{2:X2}", this.address, this.enter, this.leave);
		}

		/// <summary>
		/// The copy gets its own new muxer object over the same module, and it compares equal to
		/// this element under Equals.
		/// </summary>
		public object Clone()
		{
			I2CPathElement clone = new I2CPathElement(
				this.i2CModule,
				this.address,
				this.enter,
				this.leave
			);
			return clone;
		}

		public override bool Equals(object obj)
		{
			// If parameter is null or of another type return false.
			if (obj == null || !GetType().Equals(obj.GetType()))
			{
				return false;
			}

			I2CPathElement p = (I2CPathElement)obj;

			// Return true if the fields match:
			return (address == p.address) && (enter == p.enter) && (leave == p.leave);
		}

		public override int GetHashCode()
		{
			int hashCode = 999480277;
			hashCode = hashCode * -1521134295 + leave.GetHashCode();
			hashCode = hashCode * -1521134295 + enter.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<II2CModule>.Default.GetHashCode(i2CModule);
			hashCode = hashCode * -1521134295 + address.GetHashCode();
			return hashCode;
		}
    }
}
