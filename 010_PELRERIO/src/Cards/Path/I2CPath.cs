/*
 * Ordered chain of mux hops from a module to a device. Enter opens each hop from first to last,
 * and Leave closes them from last to first; each sweep is retried once before it fails. Paths are
 * built with InsertLast, InsertFront and RemoveLast, deep-copied by Clone and turned into text by
 * ToString. LoadFromString reads that text back, keeping addresses and enter bytes but not leave
 * bytes.
 */
#region Using directives

using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Using directives

namespace PELRERIO.Cards.Path
{
	/// <summary>
	/// Provides a data structure to handle an CYNOTEC module's I<sup>2</sup>C muxer systems.
	/// </summary>
	public class I2CPath : ICloneable
	{
		private II2CModule i2CModule;
		internal List<I2CPathElement> pathElements = new List<I2CPathElement>();

		public I2CPath(II2CModule i2CModule)
		{
			// A module is required, and every element created by InsertLast shares it.
			this.i2CModule = i2CModule ?? throw new ArgumentNullException(nameof(i2CModule));
		}

		public void Enter()
		{
			try
			{
				// Elements are entered first to last; on any failure the whole sequence restarts
				// from the first element.
				foreach (I2CPathElement pathElement in this.pathElements)
					pathElement.Enter();
			}
			// If enter runtime exception -> try again before throwing ChipException.
			catch (Exception)
			{
				Utilities.DebugManager.Debug.WarningWriteLine("Failed to set I2C path, trying again.");
				try
				{
					// On a second failure, only a ChipException is wrapped with the path text; any
					// other exception type propagates unchanged.
					foreach (I2CPathElement pathElement in this.pathElements)
						pathElement.Enter();
				}
				catch (ChipException e)
				{
					throw new Exception("Setting the I2C path failed." + Environment.NewLine + this.ToString(), e);
				}
			}
		}

		public void Leave()
		{
			try
			{
				// The reverse order undoes Enter, resetting the last-opened hop first.
				for (int i = this.pathElements.Count - 1; i >= 0; i--)
				{
					this.pathElements[i].Leave();
				}
			}
			// If leave runtime exception -> try again before throwing ChipException.
			catch (Exception)
			{
				// Same retry rule as Enter: the full reverse sweep is retried once.
				try
				{
					for (int i = this.pathElements.Count - 1; i >= 0; i--)
					{
						this.pathElements[i].Leave();
					}
				}
				catch (ChipException e)
				{
					throw new Exception("Leaving the I2C path failed." + Environment.NewLine + this.ToString(), e);
				}
			}
		}

		public override string ToString()
		{
			string pathstr = string.Empty;
			// Each element gives one line such as "Address: 0x70, Enter: 0x04, Leave: 0x00", each
			// ending in a newline, which is the form LoadFromString expects.
			if (this.pathElements.Count == 0) return "No I2C path configured yet.";
			else
			{
				foreach (I2CPathElement pe in this.pathElements)
				{
					pathstr += (pe.ToString() + Environment.NewLine);
				}
				return pathstr;
			}
		}

		public void InsertLast(byte address, byte enter, byte leave = 0)
		{
			// The new element uses this path's module, so all hops talk through it.
			this.pathElements.Add(new I2CPathElement(this.i2CModule, address, enter, leave));
		}

		internal void InsertFront(I2CPath i2CPath)
		{
			// Both paths must use equal modules.
			if (!i2CPath.i2CModule.Equals(this.i2CModule))
			{
				throw new ArgumentException("The I2C modules of the paths are not the same.");
			}
			// Walking the other path backwards while inserting at 0 keeps its order: [A,B] into
			// [C] becomes [B,C], then [A,B,C]. The element objects are shared, not cloned.
			for (int i = i2CPath.pathElements.Count - 1; i >= 0; i--)
			{
				this.pathElements.Insert(0, i2CPath.pathElements[i]);
			}
		}

		public void RemoveLast()
		{
			// Does nothing on an empty path.
			if (pathElements.Count > 0) pathElements.RemoveAt(pathElements.Count - 1);
		}

		public int Count()
		{
			return this.pathElements.Count;
		}

		public void Clear()
		{
			this.pathElements.Clear();
		}

		public object Clone()
		{
			I2CPath clone = new I2CPath(
				this.i2CModule
			);
			// Each element is cloned, so the copy can be changed without affecting this path.
			foreach (I2CPathElement pathEle in this.pathElements)
			{
				clone.pathElements.Add(pathEle.Clone() as I2CPathElement);
			}
			return clone;
		}

		public override bool Equals(object obj)
		{
			// If parameter is null or of another type return false.
			if (obj == null || !GetType().Equals(obj.GetType()))
			{
				return false;
			}

			I2CPath p = (I2CPath)obj;

			// Return true if the fields match:
			if (!(this.Count() == p.Count())) return false;
			else
			{
				for (int i = 0; i < this.Count(); i++)
				{
					if (!this.pathElements[i].Equals(p.pathElements[i])) return false;
				}
				return this.i2CModule.Equals(p.i2CModule);
			}
		}

		public override int GetHashCode()
		{
			int hashCode = -120934722;
			hashCode = hashCode * -1521134295 + EqualityComparer<II2CModule>.Default.GetHashCode(i2CModule);
			foreach (I2CPathElement pathElement in pathElements)
				hashCode = hashCode * -1521134295 + EqualityComparer<I2CPathElement>.Default.GetHashCode(pathElement);
			return hashCode;
		}

		/// <summary>
		/// Transforms the string of <see cref="I2CPath"/> into its constituents back.
		/// </summary>
		/// <param name="i2CPath">The string of <see cref="I2CPath"/>.</param>
		/// <param name="addresses">Target for the addresses list.</param>
		/// <param name="enters">Target for the enters list.</param>
		/// <exception cref="ArgumentException">If string not in format.</exception>
		/// <exception cref="Exception">In case of conversion failure.</exception>
		public static void LoadFromString(string i2CPath, out List<byte> addresses, out List<byte> enters)
		{
			addresses = new List<byte>();
			enters = new List<byte>();

			// Null, empty and ToString's empty-path message all yield empty lists.
			if (i2CPath is null || i2CPath == string.Empty) return;
			else if (i2CPath == "No I2C path configured yet.")
			{
				return;
			}
			else
			{
				// Splits on either line ending; the trailing empty line left by ToString is
				// skipped below.
				string[] lines = i2CPath.Split(new string[2] { "\r\n", "\n" }, StringSplitOptions.None);
				foreach (string line in lines)
				{
					if (line == string.Empty) continue;
					// Commas are removed and the line is split on spaces, so "Address: 0x70,
					// Enter: 0x04, Leave: 0x00" becomes six tokens, with the address at index 1
					// and the enter byte at index 3.
					string[] last = line.Replace(",", "").Split(' ');
					if (last.Length != 6) throw new ArgumentException("Wrong formate of line: " + line);
					else
					{
						try
						{
							// Base-16 conversion accepts the 0x prefix, so "0x70" gives 112.
							addresses.Add(Convert.ToByte(last[1], 16));
						}
						catch (Exception e)
						{
							throw new ArgumentException("Failed to convert address byte.", e);
						}

						try
						{
							enters.Add(Convert.ToByte(last[3], 16));
						}
						catch (Exception e)
						{
							throw new ArgumentException("Failed to convert enter byte.", e);
						}
					}
				}

				if (addresses.Count != enters.Count) throw new Exception("Unequal amount of addresses and enter bytes.");
			}
		}

		/// <summary>
		/// Transforms the string of <see cref="I2CPath"/> into a complete <see cref="I2CPath"/> instance back.
		/// </summary>
		/// <param name="i2CPath">The string of <see cref="I2CPath"/>.</param>
		/// <param name="i2CModule">The instance of <see cref="PELRERIO.Cards.Modules.AIModule"/> the returned <see cref="I2CPath"/> shall be based on.</param>
		/// <exception cref="ArgumentException">If string not in format.</exception>
		/// <exception cref="Exception">In case of conversion failure.</exception>
		/// <returns>The new instane of <see cref="I2CPath"/> based and using <see cref="PELRERIO.Cards.Modules.AIModule"/>'s functions.</returns>
		public static I2CPath LoadFromString(string i2CPath, II2CModule i2CModule)
		{
			LoadFromString(i2CPath, out List<byte> addresses, out List<byte> enters);
			I2CPath i2cPath = new I2CPath(i2CModule);
			for (int i = 0; i < addresses.Count; i++)
			{
				// Leave bytes are not kept by the text parse, so every rebuilt hop leaves with 0.
				i2cPath.InsertLast(addresses[i], enters[i], 0);
			}
			return i2cPath;
		}
	}
}
