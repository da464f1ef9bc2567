/*
 * Base for bus-attached boards: holds the module a device talks through, its mux path, its factory
 * signature and header items, and an optional list of mux ports to skip. The path is stored
 * privately and handed out only as a clone, so callers can read or extend their copy without
 * changing the device's own route. cbMuxDefault, reachable as a delegate through DelCbMuxDefault,
 * fills the skip list from an XML file next to the assembly, keyed by the device's serial number.
 * It must run after FactorySignature is set, because the lookup uses that serial.
 */
#region Using directives

using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

#endregion Using directives

namespace PELRERIO.Cards
{
	/// <summary>
	/// Base class for all i2c-based devices.
	/// </summary>
	#pragma warning disable CA1063 // Implement IDisposable Correctly
	public abstract class I2CDevice
	#pragma warning restore CA1063 // Implement IDisposable Correctly
	{
		/// <summary>
		/// Defines a callback, which is called internally in <see cref="OpenDevice(string, FactorySignature, DelegateMuxCallback)"/>.
		/// </summary><remarks>
		/// The callback is called internally in <see cref="OpenDevice(string, FactorySignature, DelegateMuxCallback)"/>, when the factory signature was read and the mux boards were
		/// enumerated, thus the device is an instance of a child of <see cref="I2CDevice"/> for a new-runing mux instance.
		/// </remarks>
		/// <param name="device">Abstract representation of the device. For a detailed view of the object, an internal <see langword="cast"/> will be necessary.</param>
		/// <returns>
		/// If the callback does not correctly work, the return value is <b><c>1</c></b>, in the opposite case, the value is <b><c>0</c></b>.
		/// </returns>
		public delegate uint DelegateMuxCallback(I2CDevice device);

		/// <summary>
		/// Null until assigned through ListMuxPortsToSkip or filled by cbMuxDefault, which only
		/// ever adds port numbers 2, 4 or 8.
		/// </summary>
		private List<uint> listMuxPortsToSkip;

		/// <summary>
		/// Header items exposed through BoardInformation; the property returns this same list, not
		/// a copy.
		/// </summary>
		internal List<ItemHeader> data;
		private I2CPath i2cPath;

		/// <summary>
		/// Just a wrapper to <see cref="II2CModule"/>.
		/// </summary>
		public II2CModule i2CModule
		{
			get;
			internal set;
		}

		/// <summary>
		/// Get or set the path to a muxer port to not scan.
		/// </summary>
		public List<uint> ListMuxPortsToSkip
		{
			get
			{
				return listMuxPortsToSkip;
			}
			set
			{
				listMuxPortsToSkip = value;
			}
		}

		/// <summary>
		/// Gets the boards factory signature.
		/// </summary>
		public List<ItemHeader> BoardInformation
		{
			get { return data; }
		}

		/// <summary>
		/// Gets the path to the device.
		/// </summary>
		public I2CPath I2CPath
		{
			get
			{
				// Every read builds a new clone, so edits to the returned path never reach the
				// stored one; a clone that is not an I2CPath is reported as a
				// NullReferenceException.
				return (this.i2cPath.Clone() as I2CPath) ?? throw new NullReferenceException(
					"The clone of I2C path failed."
					);
			}
			internal set
			{
				this.i2cPath = value;
			}
		}

		/// <summary>
		/// Gets or sets the items factory signature.
		/// </summary>
		public FactorySignature.StructFactorySignature FactorySignature
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets the path to the device as a string.
		/// </summary>
		public string StringI2CPath()
		{
			if (this.i2cPath == null) return "-";
			else
			{
				string ret = "";
				// Each access of I2CPath clones, so this loop walks a fresh copy. Example: hops at
				// 0x70 entering 4 and 0x71 entering 1 give "path: 0x70|4->0x71|1", with the
				// address in hex and the enter byte in decimal.
				foreach (I2CPathElement pe in this.I2CPath.pathElements)
				{
					ret += string.IsNullOrEmpty(ret) ? "path: " : "->";
					ret += "0x" + pe.address.ToString("X2") + "|" + pe.enter.ToString();
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets the delegate to the default managed-core implementation.
		/// </summary>
		public DelegateMuxCallback DelCbMuxDefault
		{
			get
			{
				// A new delegate object is created on each read, and each one calls cbMuxDefault.
				DelegateMuxCallback del = new DelegateMuxCallback(cbMuxDefault);
				return del;
			}
		}

		/// <summary>
		/// The callback function for the default implementation.
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		public static uint cbMuxDefault(I2CDevice device)
		{
			// Get a vector with boardnumers, which shall be skipped for (re)initialization.

			// Get the path to the xml setting file.
			string path = AssemblyDirectory;
			// The settings file is looked up only beside the executing assembly; when it is
			// absent, the device's skip list is left as it was and 0 is returned.
			string xmlPath = System.IO.Path.Combine(path, "MuxConfig.xml");

			// If the path does not exist, return.
			if (!System.IO.File.Exists(xmlPath))
			{
				return 0;
			}

			// Else, go on:
			// open the file
			XDocument doc = XDocument.Load(xmlPath);

			// get the type of device
			Type type = device.GetType();

			// get element for serial number
			XElement ele = null;
			try
			{
				// Set the current element correspoding to the serial number.
				ele = doc.Element("I2CDevice").Elements("nr" + device.FactorySignature.StringSerialNumber).FirstOrDefault();

				// If not element was found, throw an exception.
				if (ele == null)
				{
					throw new Exception();
				}
			}

			// If anything fails, return.
			catch
			{
				// Any lookup failure returns 0 without touching the skip list.
				return 0;
			}

			// Else, evaluate the attributes of the element and proceed accordingly.

			device.ListMuxPortsToSkip = new List<uint>();

			// muxpath2
			if (ele.Attribute("muxpath2") != null)
			{
				// Only the exact, case-sensitive value "skip" counts. For example, muxpath4="skip"
				// adds port 4, while "Skip" or any other value is ignored.
				if (ele.Attribute("muxpath2").Value.Equals("skip"))
				{
					device.ListMuxPortsToSkip.Add(2);
				}
			}
			if (ele.Attribute("muxpath4") != null)
			{
				if (ele.Attribute("muxpath4").Value.Equals("skip"))
				{
					device.ListMuxPortsToSkip.Add(4);
				}
			}
			if (ele.Attribute("muxpath8") != null)
			{
				if (ele.Attribute("muxpath8").Value.Equals("skip"))
				{
					device.ListMuxPortsToSkip.Add(8);
				}
			}
			// The result is always 0, whether or not anything was found.
			return 0;
		}

		/// <summary>
		/// Indicates, wether the device is connected  via the module which the instance of this function is called on.
		/// </summary>
		/// <param name="i2cModule">The module the instancte of <see cref="PELRERIO.Cards.Modules.AIModule"/> is constructed from.</param>
		public bool ConnectedViaModule(II2CModule i2cModule)
		{
			// Devices match by module Name, not by object identity, so two module objects with the
			// same name count as the same connection.
			return i2CModule.Name.Equals(i2cModule.Name);
		}

		/// <summary>
		/// Returns the factory calibration date of the instance from EEPROM.
		/// </summary>
		/// <param name="dt">The <see cref="DateTime"/> instance to write the revieved calibration date to.</param>
		public virtual void GetFactoryCalibrationDate(out DateTime dt) { dt = default; }

		/// <summary>
		/// Gets the path to the running assembly.
		/// </summary>
		private static string AssemblyDirectory
		{
			get
			{
				// CodeBase is a URI. UriBuilder extracts its path, and UnescapeDataString turns
				// escapes such as %20 back into spaces before the file name is stripped to leave
				// the folder.
				string executable = Assembly.GetExecutingAssembly().CodeBase;
				UriBuilder uri = new UriBuilder(executable);
				string path = Uri.UnescapeDataString(uri.Path);
				return System.IO.Path.GetDirectoryName(path);
			}
		}
	}
}
