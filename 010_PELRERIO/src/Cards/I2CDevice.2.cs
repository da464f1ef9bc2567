/*
 * Abstract base for a device that is reached over an I2C module through a chain of multiplexers.
 * It holds the module, the factory signature, the board information list and the mux path, and it
 * hands the path out only as a clone. StringI2CPath turns the stored path into text. The static
 * cbMuxDefault callback reads MuxConfig.xml from the executing assembly's folder, finds the entry
 * for the device's serial number and fills ListMuxPortsToSkip, so it depends on FactorySignature
 * already being set.
 */
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Cards.Constants.Structures.FactorySignature;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Constants;
using PELRERIO.Devices;
using ADQ_LB_UCM;
using static PELRERIO.Devices.AdqDriverInternal;
using System.Xml.Linq;
using System.IO;

namespace PELRERIO.Cards
{
    public abstract class I2CDevice
    {
        #region fields
        internal List<ItemHeader> data;
        private I2CPath i2cPath = null;
        #endregion

        #region properties
        public Interface_I2CModule i2CModule { get; internal set; } = null;
        public List<ItemHeader> BoardInformation { get { return data; } }
        public StructFactorySignature FactorySignature { get; internal set; } = default(StructFactorySignature);
        /// <summary>
        /// The user callback will setup listconnectors according to this property
        /// </summary>
        public List<uint> ListMuxPortsToSkip { get; set; } = null;
        public I2CPath I2CPath
        {
            // Each read builds a new path through I2CPath.Clone, with new element objects, so
            // changes a caller makes to the result do not reach the stored path.
            get { return (i2cPath.Clone() as I2CPath) ?? throw new NullReferenceException("The clone of I2C path failed."); }
            internal set { i2cPath = value; }
        }
        #endregion

        public string StringI2CPath()
        {
            // With no path set, the text is a single dash.
            if (i2cPath == null)
                return "-";
            string s = "";
            // This loop reads the I2CPath property, so it walks over a fresh clone rather than the
            // stored list.
            foreach (var i in I2CPath.pathElements)
            {
                // The first element is prefixed with "path: " and each later one with "->". For
                // example, elements 0x70 entering 1 and 0x71 entering 4 give "path:
                // 0x70|1->0x71|4", because enter is printed in decimal.
                s += string.IsNullOrEmpty(s) ? "path: " : "->";
                s += ("0x" + i.address.ToString("X2") + "|" + i.enter.ToString());
            }
            return s;
        }

        #region delegate
        public delegate uint DelegateMuxCallback(I2CDevice device);

        public DelegateMuxCallback DelCbMuxDefault
        {
            get { return new DelegateMuxCallback(cbMuxDefault); }
        }

        /// <summary>
        /// Returns 0 on every path. If the file, the root element or the device entry is missing,
        /// ListMuxPortsToSkip is left untouched; only a found entry replaces it with a new list.
        /// </summary>
        public static uint cbMuxDefault(I2CDevice device)
        {
            string path = System.IO.Path.Combine(AssemblyDirectory, "MuxConfig.xml");
            if (!File.Exists(path))
                return 0;
            XDocument xdM = XDocument.Load(path);
            XElement xeDevice = null;
            try
            {
                // Entries are elements named "nr" plus the serial-number string, placed under the
                // root I2CDevice. If the root is missing, Element returns null and the chained
                // Elements call throws, which the catch treats the same as a missing entry.
                xeDevice = xdM.Element("I2CDevice").Elements("nr" + device.FactorySignature.StringSerialNumber).FirstOrDefault();
                if (xeDevice == null)
                    throw new Exception();
            }
            catch
            {
                return 0;
            }
            device.ListMuxPortsToSkip = new List<uint>();
            // Only the exact, case-sensitive value "skip" on muxpath2, muxpath4 or muxpath8 adds
            // port 2, 4 or 8. Any other value or a missing attribute adds nothing.
            if (xeDevice.Attribute("muxpath2") != null && xeDevice.Attribute("muxpath2").Value.Equals("skip"))
                device.ListMuxPortsToSkip.Add(2);
            if (xeDevice.Attribute("muxpath4") != null && xeDevice.Attribute("muxpath4").Value.Equals("skip"))
                device.ListMuxPortsToSkip.Add(4);
            if (xeDevice.Attribute("muxpath8") != null && xeDevice.Attribute("muxpath8").Value.Equals("skip"))
                device.ListMuxPortsToSkip.Add(8);

            return 0;
        }

        private static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a URI, so its path is unescaped (for example, %20 becomes a space)
                // before the directory is taken.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }
        #endregion

        #region methods
        public bool ConnectedViaModule(Interface_I2CModule i2cModule)
        {
            // Compares modules by Name only, not by reference. It throws if this device's module
            // is null.
            return i2CModule.Name.Equals(i2cModule.Name);
        }

        public virtual void GetFactoryCalibrationDate(out DateTime dt)
        {
            // The base version returns DateTime's default value.
            dt = new DateTime();
        }
        #endregion
    }
}
