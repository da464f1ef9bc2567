/*
 * Configures the three buses of an expansion card by rewriting one byte held in a PCF8574 port
 * expander, which is reached by switching the card's PCA9546A multiplexer to channel 0x01. Every
 * read or write follows one sequence: acquire the I2C module unless skipAcquire is set, enter the
 * shared path, save the current mux channel, select 0x01, access the expander, restore the saved
 * channel, leave the path and release. Each bus n owns bits 1+n and 4+n of that byte, and the
 * combination of those two bits encodes its function. A static search callback, or the per-serial
 * Settings list, decides which functions a card receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.PCF8574;
using PELRERIO.Settings;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Each instance keeps one I2CPath, pathCommon, for its whole life; SelectMuxPath replaces its
    /// last hop, so later Activate and IsActivated calls enter whatever route was last selected.
    /// </summary>
    public class ADQ_63_153 : I2CDevice
    {
        #region Public Properties

        /// <summary>
        /// Signature shared by the three configuration routines below, each of which takes a
        /// constructed card and writes its bus functions.
        /// </summary>
        public delegate void SearchCallback(ADQ_63_153 adq63);

        /// <summary>
        /// Static, so one callback applies to every card; it starts as ADQLinkCallback.
        /// </summary>
        public static SearchCallback CurrentSearchCallback
        {
            get
            {
                return currentSearchCallback;
            }
            set
            {
                // Rejecting null means the getter never returns null.
                if (value == null) throw new ArgumentNullException(nameof(value));
                currentSearchCallback = value;
            }
        }

        /// <summary>
        /// Static list shared by all instances and matched by StringSerialNumber in
        /// SettingsCallback; the setter accepts null, which SettingsCallback treats the same as
        /// having no matching entry.
        /// </summary>
        public static List<ADQ_63_153_Settings> Settings { get; set; } = new List<ADQ_63_153_Settings>();

        #endregion Public Properties

        #region Public Methods
        #region Callbacks
        /// <summary>
        /// Looks for the configuration file in the directory of the executing assembly. A bus gets
        /// AdqLink only when its attribute equals "adqlink" exactly, case included; otherwise it
        /// gets I2CWithPullup. Each bus is written by its own read-modify-write through the
        /// single-bus Activate, with skipAcquire true, so the I2C module is not acquired here.
        /// </summary>
        [Obsolete("Please use SettingsCallback instead.")]
        public static void cbAdq63Default(ADQ_63_153 adq63)
        {
            String strAssemblyPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            String configFilePath = System.IO.Path.Combine(strAssemblyPath, adq63.XMLConfigFileName);
            if (System.IO.File.Exists(configFilePath))
            {
                DebugManager.Debug.WriteLine("The file '" + configFilePath + "' exists. The configuration will be used.", "Function call");
                var xdoc = XDocument.Load(configFilePath);
                // The card's entry is an element named "nr" followed by the string serial number,
                // directly under the root element ADQ63.
                var item = xdoc.Element("ADQ63").Elements("nr" + adq63.FactorySignature.StringSerialNumber).FirstOrDefault();
                if (item == null)
                {
                    // A file without an entry for this card leaves its buses untouched, unlike a
                    // missing file, which applies the defaults.
                    return;
                }
                if (item.Attribute("bus0") != null && item.Attribute("bus0").Value.Equals("adqlink"))
                {
                    adq63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.AdqLink, true);
                }
                else
                {
                    adq63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2CWithPullup, true);
                }

                if (item.Attribute("bus1") != null && item.Attribute("bus1").Value.Equals("adqlink"))
                {
                    adq63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.AdqLink, true);
                }
                else
                {
                    adq63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2CWithPullup, true);
                }

                if (item.Attribute("bus2") != null && item.Attribute("bus2").Value.Equals("adqlink"))
                {
                    adq63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.AdqLink, true);
                }
                else
                {
                    adq63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2CWithPullup, true);
                }
            }
            else
            {
                DebugManager.Debug.WarningWriteLine("The file '" + configFilePath + "' does not exist. The default configuration will be used.", "Function call");
                adq63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2CWithPullup, true);
                adq63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2CWithPullup, true);
                adq63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2CWithPullup, true);
            }
        }

        /// <summary>
        /// No list or no match gives I2CWithPullup on all three buses; exactly one match applies
        /// that entry's three functions; two or more matches throw ArgumentException before any
        /// hardware access. All three buses are written in one read-modify-write of the expander.
        /// </summary>
        public static void SettingsCallback(ADQ_63_153 aDQ_63_153)
        {
            if (Settings == null || Settings.Where(x => x.SerialNumber == aDQ_63_153.FactorySignature.StringSerialNumber).ToList().Count == 0)
            {
                DebugManager.Debug.WarningWriteLine(String.Format("No setting for ADQ 63/153 with SN: '{0}' found. The default configuration will be used.", aDQ_63_153.FactorySignature.SerialNumber), "I2C");
                FUNCTION[] functions = { FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup };
                aDQ_63_153.Activate(functions, true);
            }
            else
            {
                var ADQLinkSettings = Settings.Where(x => x.SerialNumber == aDQ_63_153.FactorySignature.StringSerialNumber).ToList();

                // Duplicates are rejected rather than one being picked, so the outcome never
                // depends on list order.
                if (ADQLinkSettings.Count != 1)
                {
                    throw new ArgumentException("There is more than one setting for the ADQ 63/153 with SN: '" + aDQ_63_153.FactorySignature.StringSerialNumber + "'");
                }
                aDQ_63_153.Activate(new[] { ADQLinkSettings.First().FunctionBus0, ADQLinkSettings.First().FunctionBus1, ADQLinkSettings.First().FunctionBus2 }, true);
            }
        }

        /// <summary>
        /// Default search callback: AdqLink on all three buses clears bits 1 through 6 of the
        /// expander byte and leaves bits 0 and 7 as read.
        /// </summary>
        public static void ADQLinkCallback(ADQ_63_153 aDQ_63_153)
        {
            aDQ_63_153.Activate(new[] { FUNCTION.AdqLink, FUNCTION.AdqLink, FUNCTION.AdqLink }, true);
        }

        #endregion

        /// <summary>
        /// Read only by cbAdq63Default, which combines it with the assembly directory.
        /// </summary>
        [Obsolete("No longer supported with the default configuration.")]
        public string XMLConfigFileName { get; private set; } = "ADQBoxConfig.xml";

        #endregion Public Methods

        #region Construction and Destruction

        /// <summary>
        /// FactorySignature comes from the first FactorySignature item in data and is not assigned
        /// if there is none; data must not be null because it is enumerated here. The PCF8574 is
        /// fixed at address 0x38.
        /// </summary>
        public ADQ_63_153(II2CModule i2CModule, I2CPath i2CPath, Byte i2CAddressMuxer, List<ItemHeader> data)
        {
            DebugManager.Debug.InfoWriteLine("ADQ 63/153 constructor.", "Function call");

            this.i2CModule = i2CModule ?? throw new System.ArgumentNullException("i2CModule");

            pathCommon = new I2CPath(i2CModule);

            if (i2CPath != null)
            {
                pathCommon.InsertFront(i2CPath);
            }

            // The muxer hop on channel Internal_Path (0x01) is appended last, and SelectMuxPath
            // later removes and replaces exactly this last hop.
            pathCommon.InsertLast(i2CAddressMuxer, (byte)I2C_PATHS.Internal_Path);

            I2CPath = pathCommon;

            this.data = data;

            // Stops at the first FactorySignature item; any later ones are ignored.
            foreach (var it in this.data)
            {
                if (it.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)it).Signature;
                    break;
                }
            }

            // Same address as the muxer hop in the path, so the direct channel switches in
            // Activate and IsActivated act on the chip the path enters.
            pCA9546A = new PCA9546A(i2CModule, i2CAddressMuxer);
            pCF8574 = new PCF8574(i2CModule, 0x38);

            DebugManager.Debug.InfoWriteLine("ADQ 63/153 constructor.", "Function exit");
        }
        #endregion Construction and Destruction

        #region Public Methods

        /// <summary>
        /// Swaps the final hop of the shared path for the given muxer address and channel and
        /// enters it at once. The change persists, so every later Enter on pathCommon uses this hop
        /// instead of Internal_Path. The release in finally runs even when Enter throws, but only
        /// if this call did the acquire.
        /// </summary>
        public void SelectMuxPath(Byte address, I2C_PATHS path, Boolean skipAcquire = false)
        {
            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }

                pathCommon.RemoveLast();
                pathCommon.InsertLast(address, (Byte)path);
                pathCommon.Enter();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }
        }

        /// <summary>
        /// Changes one bus and leaves the other two as read. Example: Bus1 with I2C ORs in 0x20
        /// (bit 5) and 0x04 (bit 2); Bus1 with AdqLink ANDs with 0xDF and then 0xFB. A FUNCTION
        /// outside the three cases writes the byte back unchanged.
        /// </summary>
        public void Activate(BUS bus, FUNCTION func, Boolean skipAcquire = false)
        {
            Byte address;
            Byte value;
            Byte mask;
            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }

                pathCommon.Enter();

                // The current channel is saved so the one selected before this call is put back
                // afterwards.
                pCA9546A.Get(out address);
                // Channel 0x01 is Internal_Path, the channel through which the PCF8574 is reached.
                pCA9546A.Set(0x01);

                // Reading first makes this a read-modify-write, so bits 0 and 7 and the other
                // buses keep their levels.
                pCF8574.Get(out value);

                switch (func)
                {
                    case FUNCTION.I2CWithPullup:
                        // Casting to Byte before and after the complement keeps the mask to eight
                        // bits; for Bus0 this gives 0xEF.
                        mask = (Byte)~(Byte)(0x01 << (4 + ((Int32)bus)));
                        value &= (Byte)mask;

                        mask = (Byte)(0x01 << (1 + ((Int32)bus)));
                        value |= mask;
                        break;
                    case FUNCTION.I2C:
                        mask = (Byte)(0x01 << (4 + ((Int32)bus)));
                        value |= mask;

                        mask = (Byte)(0x01 << (1 + ((Int32)bus)));
                        value |= mask;
                        break;
                    case FUNCTION.AdqLink:
                        mask = (Byte)~(Byte)(0x01 << (4 + ((Int32)bus)));
                        value &= (Byte)mask;

                        mask = (Byte)~(Byte)(0x01 << (1 + ((Int32)bus)));
                        value &= (Byte)mask;
                        break;
                }

                pCF8574.Set(value);
                // Restoring the saved channel before leaving the path returns the muxer to the
                // channel it had on entry.
                pCA9546A.Set(address);

                pathCommon.Leave();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }
        }

        /// <summary>
        /// Same sequence as the single-bus overload, but all three buses are applied to one read
        /// value and stored with one Set. functions[0] to [2] map to Bus0 to Bus2; a value outside
        /// the enum makes SetFunction throw before anything is written.
        /// </summary>
        public void Activate(FUNCTION[] functions, Boolean skipAcquire = false)
        {
            // Checked before acquiring, so a bad array never touches the bus.
            if (functions == null || functions.Length != 3)
            {
                throw new ArgumentException("functions is null has not the length of 3.");
            }

            Byte address;
            Byte value;

            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }

                pathCommon.Enter();

                pCA9546A.Get(out address);
                pCA9546A.Set(0x01);

                pCF8574.Get(out value);

                value = SetFunction(BUS.Bus0, functions[0], value);
                value = SetFunction(BUS.Bus1, functions[1], value);
                value = SetFunction(BUS.Bus2, functions[2], value);

                pCF8574.Set(value);
                pCA9546A.Set(address);

                pathCommon.Leave();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }
        }

        /// <summary>
        /// Reads the byte with the same save, switch and restore sequence, then decodes it after
        /// the release. Bit 4+n set with bit 1+n clear matches none of the three cases, so the
        /// result is false for every func in that state.
        /// </summary>
        public Boolean IsActivated(BUS bus, FUNCTION func, Boolean skipAcquire = false)
        {
            Byte value;
            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }

                pathCommon.Enter();

                Byte address;
                pCA9546A.Get(out address);
                pCA9546A.Set(0x01);

                pCF8574.Get(out value);

                pCA9546A.Set(address);

                pathCommon.Leave();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }

            // These are bit positions, not masks: for Bus2 they are 6 and 3.
            UInt32 mask1 = (UInt32)(4 + (Int32)bus);
            UInt32 mask0 = (UInt32)(1 + (Int32)bus);

            switch (func)
            {
                case FUNCTION.I2CWithPullup:
                    return (!BitOperations.GetBit(value, mask1)) && (BitOperations.GetBit(value, mask0));
                case FUNCTION.I2C:
                    return BitOperations.GetBit(value, mask1) && BitOperations.GetBit(value, mask0);
                case FUNCTION.AdqLink:
                    return (!BitOperations.GetBit(value, mask1)) && (!BitOperations.GetBit(value, mask0));
            }
            // Reached only for a FUNCTION value outside the three cases.
            return false;
        }

        /// <summary>
        /// Decodes all three buses from one read, so they reflect the expander at a single moment.
        /// </summary>
        public void IsActivated(out FUNCTION[] functions, Boolean skipAcquire = false)
        {
            functions = new FUNCTION[3];
            Byte value;

            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }

                pathCommon.Enter();

                Byte address;
                pCA9546A.Get(out address);
                pCA9546A.Set(0x01);

                pCF8574.Get(out value);

                pCA9546A.Set(address);

                pathCommon.Leave();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }

            functions[0] = GetFunction(BUS.Bus0, value);
            functions[1] = GetFunction(BUS.Bus1, value);
            functions[2] = GetFunction(BUS.Bus2, value);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Both bits set gives I2C, only bit 1+n set gives I2CWithPullup, and anything with bit 1+n
        /// clear gives AdqLink. Example: byte 0x24 gives I2C for Bus1 and AdqLink for Bus0 and
        /// Bus2.
        /// </summary>
        private FUNCTION GetFunction(BUS bus, Byte actFuncs)
        {
            UInt32 mask1 = (UInt32)(4 + (Int32)bus);
            UInt32 mask0 = (UInt32)(1 + (Int32)bus);

            if (BitOperations.GetBit(actFuncs, mask0) && BitOperations.GetBit(actFuncs, mask1))
            {
                return FUNCTION.I2C;
            }
            else if (BitOperations.GetBit(actFuncs, mask0) && !BitOperations.GetBit(actFuncs, mask1))
            {
                return FUNCTION.I2CWithPullup;
            }

            // Also covers bit 4+n set with bit 1+n clear, a state that IsActivated(bus, func)
            // matches to no function.
            return FUNCTION.AdqLink;
        }

        /// <summary>
        /// Performs no I/O and returns the updated byte, so the caller can apply all buses and
        /// write once. Unlike the single-bus Activate, an unknown function throws.
        /// </summary>
        private Byte SetFunction(BUS bus, FUNCTION function, Byte actFuncs)
        {
            Byte mask;

            switch (function)
            {
                case FUNCTION.I2C:
                    mask = (Byte)(0x01 << (4 + ((Int32)bus)));
                    actFuncs |= mask;

                    mask = (Byte)(0x01 << (1 + ((Int32)bus)));
                    actFuncs |= mask;
                    break;
                case FUNCTION.I2CWithPullup:
                    mask = (Byte)~(Byte)(0x01 << (4 + ((Int32)bus)));
                    actFuncs &= (Byte)mask;

                    mask = (Byte)(0x01 << (1 + ((Int32)bus)));
                    actFuncs |= mask;
                    break;
                case FUNCTION.AdqLink:
                    mask = (Byte)~(Byte)(0x01 << (4 + ((Int32)bus)));
                    actFuncs &= (Byte)mask;

                    mask = (Byte)~(Byte)(0x01 << (1 + ((Int32)bus)));
                    actFuncs &= (Byte)mask;
                    break;
                default:
                    throw new NotSupportedException(nameof(function));
            }
            return actFuncs;
        }
        #endregion Private Methods

        #region Public Enums

        /// <summary>
        /// Single-bit channel masks for the PCA9546A channel register; Internal_Path = 1 is the
        /// 0x01 channel used for the PCF8574 and placed in the path by the constructor.
        /// </summary>
        public enum I2C_PATHS : byte
        {
            [System.ComponentModel.Description("no path")]
            No_Path = 0,
            [System.ComponentModel.Description("internal path")]
            Internal_Path = 1,
            [System.ComponentModel.Description("path 0")]
            Path_0 = 2,
            [System.ComponentModel.Description("path 1")]
            Path_1 = 4,
            [System.ComponentModel.Description("path 2")]
            Path_2 = 8,
        }

        /// <summary>
        /// Values serve directly as shift offsets, mapping bus n to bits 1+n and 4+n; a value of 3
        /// would reach bits 4 and 7, and bit 4 already belongs to Bus0.
        /// </summary>
        public enum BUS
        {
            [System.ComponentModel.Description("Bus0")]
            Bus0 = 0,
            [System.ComponentModel.Description("Bus1")]
            Bus1 = 1,
            [System.ComponentModel.Description("Bus2")]
            Bus2 = 2,
        }

        /// <summary>
        /// Per-bus bit pattern (bit 4+n, bit 1+n): AdqLink 0,0; I2C 1,1; I2CWithPullup 0,1. The
        /// enum numbers are not that pattern.
        /// </summary>
        public enum FUNCTION
        {
            [System.ComponentModel.Description("AdqLink")]
            AdqLink = 0,
            [System.ComponentModel.Description("I2C")]
            I2C = 1,
            [System.ComponentModel.Description("I2CWithPullup")]
            I2CWithPullup = 2,
        }

        #endregion Public Enums

        #region Private Fields

        /// <summary>
        /// Readonly fixes only the reference; SelectMuxPath still edits its hops.
        /// </summary>
        readonly I2CPath pathCommon;
        readonly PCA9546A pCA9546A;
        readonly PCF8574 pCF8574;

        /// <summary>
        /// Initialised here so a callback exists before the property setter is ever used.
        /// </summary>
        private static SearchCallback currentSearchCallback = new SearchCallback(ADQLinkCallback);

        #endregion Private Fields
    }
}
