/*
 * Controls a card whose PCA9546A multiplexer, at a caller-given address, is appended as the last
 * hop of the I2C path. Behind it, with mux value 1, sit a PCF8574 expander at 0x38 and an EEPROM
 * at 0x50. For bus n, expander bit 4+n selects the datasheet connector and bit 1+n enables the
 * pull-ups. Activate and IsActivated save the mux value, switch to value 1, access the expander
 * and restore the saved value. cbAdq63Default sets all three buses from an XML entry or to
 * defaults, calling Activate with skipAcquire, so its caller must already hold the module.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Modules;
using PELRERIO.Utilities;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.PCF8574;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Reflection;

namespace PELRERIO.Cards
{
    /// <summary>
    /// I²C registers interface of the ADQ63
    /// </summary>
    public class ADQ_63_153 : I2CDevice
    {
        public enum BUS : int { [Description("Bus0")]           Bus0, [Description("Bus1")]        Bus1, [Description("Bus2")]        Bus2 }
        public enum FUNCTION : int { [Description("AdqLink")]  AdqLink, [Description("I2C")]              I2C, [Description("I2CWithPullup")]         I2CWithPullup }
        /// <summary>
        /// The values after No_Path are single-bit mux channel masks: Internal_Path is 1, the same
        /// value used to reach the expander, and Path_0 to Path_2 are 2, 4 and 8.
        /// </summary>
        public enum I2C_PATHS : byte { [Description("no path")]  No_Path =0, [Description("internal path")] Internal_Path=1, [Description("path 0")] Path_0 = 2, [Description("path 1")] Path_1 = 4, [Description("path 2")] Path_2 = 8 }
        private readonly I2CPath i2CPath = null;
        private Eeprom eeprom;
        private bool useXMLFile;
        private PCA9546A pCA9546A;
        private PCF8574 pCF8574;
        public byte I2CAddress { get; private set; }
        public string XMLConfigFileName { get; private set; }
        public delegate uint DelegateADQ63Callback(ADQ_63_153 adq63);
        /// <summary>
        /// Each read of this property builds a new delegate around the static cbAdq63Default.
        /// </summary>
        public DelegateADQ63Callback DelCbAdq63Default { get { return new DelegateADQ63Callback(cbAdq63Default); } }
        public static uint cbAdq63Default(ADQ_63_153 adq63)
        {
            //read the XML file to know if should use defaults or predefined configuration
            string filePathAdq63 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), adq63.XMLConfigFileName);
            // The XML is used only when the flag was set at construction and the file exists next
            // to the executing assembly. Otherwise every bus gets I2CWithPullup.
            if (adq63.useXMLFile && File.Exists(filePathAdq63))
            {
                // The entry is the first child of the ADQ63 root named "nr" plus this card's
                // serial number, so cards without their own entry fall through to the null check
                // below.
                XElement xEl = XDocument.Load(filePathAdq63).Element("ADQ63").Elements("nr" + adq63.FactorySignature.StringSerialNumber).FirstOrDefault();
                // With no entry for this serial number, no bus is touched at all, which is not the
                // same as the defaults branch.
                if (xEl == null)
                    return 0;
                // Only the exact, case-sensitive value "adqlink" selects AdqLink. A missing
                // attribute or any other value gives I2CWithPullup, and the same rule repeats for
                // bus1 and bus2.
                if (xEl.Attribute("bus0") != null &&  xEl.Attribute("bus0").Value.Equals("adqlink"))
                    adq63.Activate(BUS.Bus0, FUNCTION.AdqLink, skipAcquire: true);
                else
                    adq63.Activate(BUS.Bus0, FUNCTION.I2CWithPullup, skipAcquire: true);
                if (xEl.Attribute("bus1") != null && xEl.Attribute("bus1").Value.Equals("adqlink"))
                    adq63.Activate(BUS.Bus1, FUNCTION.AdqLink, skipAcquire: true);
                else
                    adq63.Activate(BUS.Bus1, FUNCTION.I2CWithPullup, skipAcquire: true);
                if (xEl.Attribute("bus2") != null && xEl.Attribute("bus2").Value.Equals("adqlink"))
                    adq63.Activate(BUS.Bus2, FUNCTION.AdqLink, skipAcquire: true);
                else
                    adq63.Activate(BUS.Bus2, FUNCTION.I2CWithPullup, skipAcquire: true);
             }
            else
            //otherwise connect default connection I2C only
            {
                adq63.Activate(BUS.Bus0, FUNCTION.I2CWithPullup, skipAcquire: true);
                adq63.Activate(BUS.Bus1, FUNCTION.I2CWithPullup, skipAcquire: true);
                adq63.Activate(BUS.Bus2, FUNCTION.I2CWithPullup, skipAcquire: true);
            }

            // Both branches end here, so the callback returns 0 on every path that completes.
            return 0;
        }
        public ADQ_63_153(Interface_I2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data, bool useXMLFile)
        {
            // local variables
            this.useXMLFile = useXMLFile;
            this.I2CAddress = i2CAddressMuxer;
            this.XMLConfigFileName = "ADQBoxConfig.xml";
            // DLL variables
            this.i2CModule = i2CModule ?? throw new System.ArgumentNullException("i2CModule");

            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }
            this.i2CPath = i2CPath;
            // The mux becomes the last hop with channel value 0x01, so every Enter on this path
            // selects the configuration channel until SelectMuxPath replaces that hop.
            this.i2CPath.InsertLast(i2CAddressMuxer, 0x01, 0x00);

            this.I2CPath = i2CPath;

            this.data = data;
            foreach (ItemHeader item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((FactorySignature)item).Signature;
                    break;
                }
            }

            // This constructor enters and leaves the path without acquiring the module.
            this.i2CPath.Enter();

            this.pCA9546A = new PCA9546A(i2CModule, i2CAddressMuxer);

            this.pCA9546A.Set(1); // Enable Port 0 to do configuration
            this.pCF8574 = new PCF8574(i2CModule, 0x38);
            // By default all i2cs are I2Cwithpull-ups except if necessary to change the configuration keeping the pull-ups
            if (useXMLFile) this.pCF8574.Set(0xFF);
            // The EEPROM receives the path that already ends with the mux hop.
            this.eeprom = new Eeprom(i2CModule, 0x50, i2CPath);

            this.i2CPath.Leave();
        }

        public void SelectMuxPath(byte address, I2C_PATHS path, bool skipAcquire = false)
        {
            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }
               
                //remove the muxer path and add again the desired muxer path
                i2CPath.RemoveLast();
                // RemoveLast drops the mux hop the constructor appended, so the path keeps exactly
                // one mux entry, now carrying the chosen channel mask.
                i2CPath.InsertLast(address, (byte)path, 0x00);

                // The rebuilt path is entered and not left before returning, so the mux stays on
                // the chosen channel for later transfers.
                i2CPath.Enter();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }
        }

        public void Activate(BUS bus, FUNCTION func, bool skipAcquire = false)
        {
            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }
                i2CPath.Enter();

                // The current mux value is saved so a channel chosen through SelectMuxPath is
                // restored after the expander access.
                pCA9546A.Get(out byte prevMuxer);
                pCA9546A.Set(1); //  Enable configuration muxer path

                pCF8574.Get(out byte Anib);

                byte mask;
                switch (func)
                {
                    case FUNCTION.I2CWithPullup: // Disable Datasheet Adaptor && Enable Pullups
                        // Addition binds tighter than shift, so this is 1 << (4 + bus). For Bus2,
                        // 1 << 6 is 0x40 and its complement 0xBF clears the connector bit, and 1
                        // << 3 is 0x08 for the pull-up bit.
                        mask = (byte)~(byte)(1 << 4 + (int)bus);
                        Anib = (byte)(Anib & mask);
                        mask = (byte)(1 << 1 + (int)bus);
                        Anib = (byte)(Anib | mask);
                        break;
                    case FUNCTION.I2C:// Activate port & Enable Pullups
                        // Example for Bus1 starting from 0x00: OR 0x20 then OR 0x04 gives 0x24.
                        // The other bits are kept from the read value.
                        mask = (byte)(1 << 4 + (int)bus);
                        Anib = (byte)(Anib | mask);
                        mask = (byte)(1 << 1 + (int)bus);
                        Anib = (byte)(Anib | mask);
                        break;
                    case FUNCTION.AdqLink: // Disable Datasheet Adaptor && Disable Pullups
                        mask = (byte)~(byte)(1 << 4 + (int)bus);
                        Anib = (byte)(Anib & mask);
                        mask = (byte)~(byte)(1 << 1 + (int)bus);
                        Anib = (byte)(Anib & mask);
                        break;
                }
                pCF8574.Set(Anib);
        
                // The mux is restored only after the expander write, so the write always goes out
                // with mux value 1.
                pCA9546A.Set(prevMuxer);

                i2CPath.Leave();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }
        }

        public bool IsActivated(BUS bus, FUNCTION func, bool skipAcquire = false)
        {
            byte Anib;
            try
            {
                if (!skipAcquire)
                {
                    i2CModule.Acquire();
                }
                i2CPath.Enter();

                pCA9546A.Get(out byte prevMuxer);
                pCA9546A.Set(1); //  Enable configuration muxer path

                pCF8574.Get(out Anib);

                pCA9546A.Set(prevMuxer);

                i2CPath.Leave();
            }
            finally
            {
                if (!skipAcquire)
                {
                    i2CModule.Release();
                }
            }
            // The bits are decoded after the module is released, using the byte read while it was
            // held. Bus0 checks bits 4 and 1, Bus2 checks bits 6 and 3.
            uint Datasheet_Connector_Bus_Selection_bit = (uint)(4 + (int)bus);
            uint pullups_Bus_Enable_Disable_bit = (uint)(1 + (int)bus);
            switch (func)
            {
                case FUNCTION.I2CWithPullup: // Disable Datasheet Adaptor && Enable Pullups
                    return !Anib.GetBit(Datasheet_Connector_Bus_Selection_bit) && Anib.GetBit(pullups_Bus_Enable_Disable_bit);
                case FUNCTION.I2C:// Activate port & Enable Pullups
                    return Anib.GetBit(Datasheet_Connector_Bus_Selection_bit) && Anib.GetBit(pullups_Bus_Enable_Disable_bit);
                case FUNCTION.AdqLink: // Disable Datasheet Adaptor && Disable Pullups
                    return !Anib.GetBit(Datasheet_Connector_Bus_Selection_bit) && !Anib.GetBit(pullups_Bus_Enable_Disable_bit);
                // A FUNCTION value outside the three named cases reports false.
                default:
                    return false;
            }
        }
    }
}
