/*
 * Controls a 40-pin I2C expander laid out as five 8-bit ports, driven through register commands.
 * Every operation sets the module's slave address and writes a command byte, then either writes
 * data after it or reads bytes back. Direction and output drive are configured per port, and the
 * single-port overloads feed the five-argument ones, where DoNothing leaves a port untouched. Pin
 * and port toggles are read-modify-write: they read levels with GetPort or GetPorts, change bits
 * in memory and write back with SetPort or SetPorts, so another writer between the two transfers
 * could be overwritten. The instance keeps no state beyond the module and address.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Utilities;
using static PELRERIO.Utilities.EnumDescription;
using System.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELRERIO.Circuits.Chips.PCA9698
{
    public class PCA9698
    {
        /// <summary>
        /// Per-port direction. The numeric values matter, because GetOutConfig casts 0, 1 and 2
        /// straight into this enum, so reordering the members would change what it reports.
        /// </summary>
        public enum OutConfig
        {
            [Description("Output")] Output = 0,
            [Description("Input")] Input = 1,
            [Description("Do Nothing")] DoNothing = 2
        }

        /// <summary>
        /// Per-port drive mode. DoNothing tells the setters to leave that port's bits alone, and
        /// GetOutStructureConfig reports it for port 0 when port 0's four bits disagree.
        /// </summary>
        public enum OutStructureConfig : uint
        {
            [Description("Source")] Source = 0,
            [Description("Sink")] Sink = 1,
            [Description("Do Nothing")] DoNothing = 2
        }

        /// <summary>
        /// One bit per pin in a 40-bit mask, where bits 8*p to 8*p+7 belong to port p; for example
        /// IO1_3 = 1 &lt;&lt; 11 is byte 1, bit 3. Values can be OR-ed to address several pins at
        /// once, because the toggle and query methods work on whole masks.
        /// </summary>
        public enum Pin : long
        {
            NONE = 0,
            IO0_0 = 1L << 0,
            IO0_1 = 1L << 1,
            IO0_2 = 1L << 2,
            IO0_3 = 1L << 3,
            IO0_4 = 1L << 4,
            IO0_5 = 1L << 5,
            IO0_6 = 1L << 6,
            IO0_7 = 1L << 7,
            IO1_0 = 1L << 8,
            IO1_1 = 1L << 9,
            IO1_2 = 1L << 10,
            IO1_3 = 1L << 11,
            IO1_4 = 1L << 12,
            IO1_5 = 1L << 13,
            IO1_6 = 1L << 14,
            IO1_7 = 1L << 15,
            IO2_0 = 1L << 16,
            IO2_1 = 1L << 17,
            IO2_2 = 1L << 18,
            IO2_3 = 1L << 19,
            IO2_4 = 1L << 20,
            IO2_5 = 1L << 21,
            IO2_6 = 1L << 22,
            IO2_7 = 1L << 23,
            IO3_0 = 1L << 24,
            IO3_1 = 1L << 25,
            IO3_2 = 1L << 26,
            IO3_3 = 1L << 27,
            IO3_4 = 1L << 28,
            IO3_5 = 1L << 29,
            IO3_6 = 1L << 30,
            IO3_7 = 1L << 31,
            IO4_0 = 1L << 32,
            IO4_1 = 1L << 33,
            IO4_2 = 1L << 34,
            IO4_3 = 1L << 35,
            IO4_4 = 1L << 36,
            IO4_5 = 1L << 37,
            IO4_6 = 1L << 38,
            IO4_7 = 1L << 39
        }
        /// <summary>
        /// Port numbers 0 to 4; the uint overloads switch on or cast to these same numbers.
        /// </summary>
        public enum Port : uint
        {
            [Description("Zero")] Zero = 0,
            [Description("One")] One = 1,
            [Description("Two")] Two = 2,
            [Description("Three")] Three = 3,
            [Description("Four")] Four = 4,
        }

        /// <summary>
        /// Named values for the bool toggleOn and value arguments of the toggle methods.
        /// </summary>
        public const bool ON = true;
        public const bool OFF = false;

        /// <summary>
        /// High bit of a command byte. The literals in GetPorts and SetPorts are this combined with
        /// the port-0 registers: 0x80 is AUTO_INCREMENT | PORT0_READ and 0x88 is AUTO_INCREMENT |
        /// PORT0_WRITE.
        /// </summary>
        private const byte AUTO_INCREMENT = 0x80;

        /// <summary>
        /// Each port has a direction register, an output register and an input register, and port
        /// p's addresses are port 0's plus p. PCA_9698 builds the same addresses from port numbers.
        /// </summary>
        private const byte PORT0_OUTPUT_CONFIG = 0x18;
        private const byte PORT0_WRITE = 0x08;
        private const byte PORT0_READ = 0x00;

        private const byte PORT1_OUTPUT_CONFIG = 0x19;
        private const byte PORT1_WRITE = 0x09;
        private const byte PORT1_READ = 0x01;

        private const byte PORT2_OUTPUT_CONFIG = 0x1A;
        private const byte PORT2_WRITE = 0x0a;
        private const byte PORT2_READ = 0x02;

        private const byte PORT3_OUTPUT_CONFIG = 0x1B;
        private const byte PORT3_WRITE = 0x0B;
        private const byte PORT3_READ = 0x03;

        private const byte PORT4_OUTPUT_CONFIG = 0x1C;
        private const byte PORT4_WRITE = 0x0C;
        private const byte PORT4_READ = 0x04;

        /// <summary>
        /// Whole-port direction bytes: all bits clear makes every pin an output and all bits set
        /// makes every pin an input. GetOutConfig reports any other byte as DoNothing.
        /// </summary>
        private const byte OUT_CONFIG_OUTPUT = 0x00;
        private const byte OUT_CONFIG_INPUT = 0xFF;

        /// <summary>
        /// Drive-mode register. In this code the low four bits belong to port 0 and bits 4 to 7
        /// belong to ports 1 to 4, with a set bit meaning source and a clear bit meaning sink.
        /// </summary>
        private const byte PORT_SINK_CONFIG = 0x28;

        public byte I2CAddress { get; private set; }
        /// <summary>
        /// Set once by the constructor. Every transfer sets the slave address first, so one module
        /// can serve several chip instances.
        /// </summary>
        private II2CModule I2CModule { get; set; }

        private readonly string chipName = "PCA9698";


        #region Constructor

        /// <summary>
        /// Throws ArgumentNullException for a null module; any byte is accepted as the address and
        /// no bus traffic happens here.
        /// </summary>
        public PCA9698(II2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }

        #endregion


        #region Output Configuration

        /// <summary>
        /// Sends one two-byte transfer (register, value) for each port whose argument is Input or
        /// Output, in port order 0 to 4; DoNothing ports get no write. If a transfer fails, ports
        /// already written keep their new direction and the error lists all five arguments.
        /// </summary>
        public void SetOutConfig(OutConfig outConfigPort0, OutConfig outConfigPort1, OutConfig outConfigPort2, OutConfig outConfigPort3, OutConfig outConfigPort4)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                if (outConfigPort0 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { PORT0_OUTPUT_CONFIG, OUT_CONFIG_INPUT });
                }
                else if (outConfigPort0 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { PORT0_OUTPUT_CONFIG, OUT_CONFIG_OUTPUT });
                }

                if (outConfigPort1 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { PORT1_OUTPUT_CONFIG, OUT_CONFIG_INPUT });
                }
                else if (outConfigPort1 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { PORT1_OUTPUT_CONFIG, OUT_CONFIG_OUTPUT });
                }

                if (outConfigPort2 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { PORT2_OUTPUT_CONFIG, OUT_CONFIG_INPUT });
                }
                else if (outConfigPort2 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { PORT2_OUTPUT_CONFIG, OUT_CONFIG_OUTPUT });
                }

                if (outConfigPort3 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { PORT3_OUTPUT_CONFIG, OUT_CONFIG_INPUT });
                }
                else if (outConfigPort3 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { PORT3_OUTPUT_CONFIG, OUT_CONFIG_OUTPUT });
                }

                if (outConfigPort4 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { PORT4_OUTPUT_CONFIG, OUT_CONFIG_INPUT });
                }
                else if (outConfigPort4 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { PORT4_OUTPUT_CONFIG, OUT_CONFIG_OUTPUT });
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"SetOutConfing({EnumDescription.GetDescription(outConfigPort0)},{EnumDescription.GetDescription(outConfigPort1)},{EnumDescription.GetDescription(outConfigPort2)},{EnumDescription.GetDescription(outConfigPort3)},{EnumDescription.GetDescription(outConfigPort4)})", ex);
            }
        }

        /// <summary>
        /// Routes one port's setting into the five-argument overload with DoNothing for the other
        /// ports. DoNothing returns before any bus traffic; for example SetOutConfig(2, Input)
        /// writes only the port-2 direction register.
        /// </summary>
        public void SetOutConfig(uint port, OutConfig outConfig)
        {
            if (outConfig == OutConfig.DoNothing)
            {
                return;
            }

            switch (port)
            {
                case 0:
                    {
                        SetOutConfig(outConfig,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing);
                        break;
                    }
                case 1:
                    {
                        SetOutConfig(OutConfig.DoNothing,
                                     outConfig,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing);
                        break;
                    }
                case 2:
                    {
                        SetOutConfig(OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     outConfig,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing);
                        break;
                    }
                case 3:
                    {
                        SetOutConfig(OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     outConfig,
                                     OutConfig.DoNothing);
                        break;
                    }
                case 4:
                    {
                        SetOutConfig(OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     OutConfig.DoNothing,
                                     outConfig);
                        break;
                    }
                // Port numbers above 4 end here, so nothing is written and no error is raised.
                default:
                    {
                        break;
                    }
            }
        }

        #endregion


        #region Output Structure Configuration

        /// <summary>
        /// Routes like SetOutConfig(uint, OutConfig), but DoNothing is not short-circuited: it
        /// still runs the full read, write-back and readback of the drive register with the value
        /// unchanged. A port above 4 matches no case and does nothing.
        /// </summary>
        public void SetOutStructureConfig(uint port, OutStructureConfig outStructure)
        {
            switch (port)
            {
                case 0:
                    {
                        SetOutStructureConfig(outStructure,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing);
                        break;
                    }
                case 1:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing,
                                              outStructure,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing);
                        break;
                    }
                case 2:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              outStructure,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing);
                        break;
                    }
                case 3:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              outStructure,
                                              OutStructureConfig.DoNothing);
                        break;
                    }
                case 4:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              OutStructureConfig.DoNothing,
                                              outStructure);
                        break;
                    }
            }
        }

        /// <summary>
        /// Read-modify-write of the shared drive register, so only ports given Sink or Source
        /// change. A one-byte write selects the register and one byte is read back; bits are then
        /// masked per port and the register is written with the new byte.
        /// </summary>
        public void SetOutStructureConfig(OutStructureConfig outStructurePort0, OutStructureConfig outStructurePort1, OutStructureConfig outStructurePort2, OutStructureConfig outStructurePort3, OutStructureConfig outStructurePort4)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { PORT_SINK_CONFIG });
                I2CModule.Read(1, out byte[] data);

                byte mode = data[0];

                // Port 0 owns the low nibble: Sink clears bits 0-3 and Source sets them. Example:
                // reading 0xFF with port 0 Sink and the other ports DoNothing gives 0xF0.
                if (outStructurePort0 == OutStructureConfig.Sink)
                {
                    mode &= 0xF0;
                }
                else if (outStructurePort0 == OutStructureConfig.Source)
                {
                    mode |= 0x0F;
                }

                // Ports 1 to 4 own one bit each (0x10, 0x20, 0x40, 0x80), and each AND mask is
                // that bit inverted, so 0xEF clears only 0x10.
                if (outStructurePort1 == OutStructureConfig.Sink)
                {
                    mode &= 0xEF;
                }
                else if (outStructurePort1 == OutStructureConfig.Source)
                {
                    mode |= 0x10;
                }

                if (outStructurePort2 == OutStructureConfig.Sink)
                {
                    mode &= 0xDF;
                }
                else if (outStructurePort2 == OutStructureConfig.Source)
                {
                    mode |= 0x20;
                }

                if (outStructurePort3 == OutStructureConfig.Sink)
                {
                    mode &= 0xBF;
                }
                else if (outStructurePort3 == OutStructureConfig.Source)
                {
                    mode |= 0x40;
                }

                if (outStructurePort4 == OutStructureConfig.Sink)
                {
                    mode &= 0x7F;
                }
                else if (outStructurePort4 == OutStructureConfig.Source)
                {
                    mode |= 0x80;
                }

                // Rewrites the register even when every argument was DoNothing; the byte read
                // earlier then goes back unchanged.
                I2CModule.Write(new byte[] { PORT_SINK_CONFIG, mode });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"SetOutStructureConfig({EnumDescription.GetDescription(outStructurePort0)},{EnumDescription.GetDescription(outStructurePort1)},{EnumDescription.GetDescription(outStructurePort2)},{EnumDescription.GetDescription(outStructurePort3)},{EnumDescription.GetDescription(outStructurePort4)})", ex);
            }

            // Reads the register back after the write and discards the results. Its effect is the
            // debug warning when port 0's nibble is mixed, and a bus failure here raises a
            // ChipException naming GetOutStructureConfig instead of this method.
            GetOutStructureConfig(out _, out _, out _, out _, out _);
        }

        /// <summary>
        /// Decodes the drive register into one value per port. The outputs start as DoNothing so
        /// they are assigned even when the transfer throws, which lets the catch block put them
        /// into its message.
        /// </summary>
        public void GetOutStructureConfig(out OutStructureConfig outStructurePort0, out OutStructureConfig outStructurePort1, out OutStructureConfig outStructurePort2, out OutStructureConfig outStructurePort3, out OutStructureConfig outStructurePort4)
        {
            outStructurePort0 = OutStructureConfig.DoNothing;
            outStructurePort1 = OutStructureConfig.DoNothing;
            outStructurePort2 = OutStructureConfig.DoNothing;
            outStructurePort3 = OutStructureConfig.DoNothing;
            outStructurePort4 = OutStructureConfig.DoNothing;

            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { PORT_SINK_CONFIG });
                I2CModule.Read(1, out byte[] result);

                var data = result[0];

                // Port 0 is decoded only when its four bits agree: 0x0F gives Source and 0x00
                // gives Sink. A mixed nibble such as 0x05 gives DoNothing plus a debug warning.
                if ((data & 0x0F) == 0x0F)
                {
                    outStructurePort0 = OutStructureConfig.Source;
                }
                else if ((data & 0x0F) == 0x00)
                {
                    outStructurePort0 = OutStructureConfig.Sink;
                }
                else
                {
                    outStructurePort0 = OutStructureConfig.DoNothing;
                    Utilities.DebugManager.Debug.WarningWriteLine($"GetOutStructureConfig has an unsupported structure. Chip {chipName}, Address 0x{I2CAddress:X2}, OutStructure 0x{data:X2}");
                }

                // Ports 1 to 4 have a single bit each, so they always decode to Source or Sink and
                // never to DoNothing.
                if ((data & 0x10) == 0x10)
                {
                    outStructurePort1 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort1 = OutStructureConfig.Sink;
                }

                if ((data & 0x20) == 0x20)
                {
                    outStructurePort2 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort2 = OutStructureConfig.Sink;
                }
                
                if ((data & 0x40) == 0x40)
                {
                    outStructurePort3 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort3 = OutStructureConfig.Sink;
                }

                if ((data & 0x80) == 0x80)
                {
                    outStructurePort4 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort4 = OutStructureConfig.Sink;
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetOutStructureConfig({EnumDescription.GetDescription(outStructurePort0)},{EnumDescription.GetDescription(outStructurePort1)},{EnumDescription.GetDescription(outStructurePort2)},{EnumDescription.GetDescription(outStructurePort3)},{EnumDescription.GetDescription(outStructurePort4)})", ex);
            }
        }

        /// <summary>
        /// Reads each port's direction register with a separate command-and-read pair, in port
        /// order. The outputs are preset to DoNothing so the catch block can format whatever was
        /// read before a failure.
        /// </summary>
        public void GetOutConfig(out OutConfig outConfig0, out OutConfig outConfig1, out OutConfig outConfig2, out OutConfig outConfig3, out OutConfig outConfig4)
        {
            outConfig0 = OutConfig.DoNothing;
            outConfig1 = OutConfig.DoNothing;
            outConfig2 = OutConfig.DoNothing;
            outConfig3 = OutConfig.DoNothing;
            outConfig4 = OutConfig.DoNothing;

            byte[] result;

            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                I2CModule.Write(new byte[] { PORT0_OUTPUT_CONFIG });
                I2CModule.Read(1, out result);
                // Maps 0x00 to 0 (Output), 0xFF to 1 (Input) and any other byte to 2 (DoNothing).
                // For example 0x0F, half inputs and half outputs, reads as DoNothing.
                outConfig0 = (OutConfig)(result[0] == 0x00 ? 0 : result[0] == 0xFF ? 1 : 2);

                I2CModule.Write(new byte[] { PORT1_OUTPUT_CONFIG });
                I2CModule.Read(1, out result);
                outConfig1 = (OutConfig)(result[0] == 0x00 ? 0 : result[0] == 0xFF ? 1 : 2);

                I2CModule.Write(new byte[] { PORT2_OUTPUT_CONFIG });
                I2CModule.Read(1, out result);
                outConfig2 = (OutConfig)(result[0] == 0x00 ? 0 : result[0] == 0xFF ? 1 : 2);

                I2CModule.Write(new byte[] { PORT3_OUTPUT_CONFIG });
                I2CModule.Read(1, out result);
                outConfig3 = (OutConfig)(result[0] == 0x00 ? 0 : result[0] == 0xFF ? 1 : 2);

                I2CModule.Write(new byte[] { PORT4_OUTPUT_CONFIG });
                I2CModule.Read(1, out result);
                outConfig4 = (OutConfig)(result[0] == 0x00 ? 0 : result[0] == 0xFF ? 1 : 2);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetOutConfig({EnumDescription.GetDescription(outConfig0)},{EnumDescription.GetDescription(outConfig1)},{EnumDescription.GetDescription(outConfig2)},{EnumDescription.GetDescription(outConfig3)},{EnumDescription.GetDescription(outConfig4)})", ex);
            }
        }
        #endregion


        #region Extended Pin Control

        /// <summary>
        /// Sets (toggleOn true) or clears the pin bits in one fresh read of all five ports, then
        /// writes all five back in one transfer. The base values come from the input registers, so
        /// what goes to the output registers is the sensed levels with only the requested bits
        /// changed.
        /// </summary>
        public void TogglePin(Pin pin, bool toggleOn)
        {
            var original = GetPorts();       
            
            SetPinInArray(pin, toggleOn, original);

            SetPorts(original);
        }
        
        /// <summary>
        /// Applies every entry to a single read and writes once, so any number of pins costs two
        /// transfers. Entries are applied in enumeration order, so the later entry wins on bits
        /// that keys share. An empty dictionary still rewrites the ports with the values just read.
        /// </summary>
        public void TogglePins(Dictionary<Pin, bool> pins)
        {
            var original = GetPorts();

            foreach (var pin in pins.Keys)
            {
                SetPinInArray(pin, pins[pin], original);
            }

            SetPorts(original);
        }

        /// <summary>
        /// Changes the array in place. The pin mask is split into bytes, and byte i applies to port
        /// i; only the first five of the eight bytes are used, which covers bits 0 to 39. Example:
        /// IO2_1 (1 &lt;&lt; 17) gives 0x02 at index 2, so true ORs 0x02 into ports[2] and false
        /// ANDs ports[2] with 0xFD.
        /// </summary>
        private void SetPinInArray(Pin pin, bool value, byte[] ports)
        {
            // Without this check a shorter array would silently skip ports, and one longer than
            // eight would index past the mask bytes.
            if (ports.Length != 5) { throw new ArgumentException("Port array needs to be of size 5", "ports"); }
            var bits = ToByteArray(pin);

            for (int i = 0; i < ports.Length; i++)
            {
                if (value) ports[i] |= bits[i];
                else ports[i] &= (byte)~bits[i];
            }
        }

        /// <summary>
        /// Reads all five ports in one transfer and returns true only if every bit of the mask is
        /// set. With a combined mask it is true only when all of those pins are high.
        /// </summary>
        public bool GetPinToggled(Pin pin)
        {
            GetPorts(out var p0, out var p1, out var p2, out var p3, out var p4);

            return IsPinToggled(pin, p0, p1, p2, p3, p4);
        }
        
        /// <summary>
        /// One five-port read answers every query, so all results come from the same moment. A pin
        /// listed twice makes Dictionary.Add throw ArgumentException; an empty array still reads
        /// the ports and returns an empty dictionary.
        /// </summary>
        public Dictionary<Pin, bool> GetPinsToggled(params Pin[] pins)
        {
            GetPorts(out var p0, out var p1, out var p2, out var p3, out var p4);

            Dictionary<Pin, bool> result = new Dictionary<Pin, bool>();

            foreach (var pin in pins)
            {
                result.Add(pin, IsPinToggled(pin, p0, p1, p2, p3, p4));
            }

            return result;
        }

        /// <summary>
        /// A port passes when all of its mask bits are set in the byte read. A port with mask 0
        /// always passes, so Pin.NONE returns true. Example: IO0_1 gives mask 0x02 for port 0, and
        /// p0 = 0x03 passes.
        /// </summary>
        private bool IsPinToggled(Pin pin, byte p0, byte p1, byte p2, byte p3, byte p4)
        {
            byte[] bytes = ToByteArray(pin);

            return ((p0 & bytes[0]) == bytes[0]) &&
                   ((p1 & bytes[1]) == bytes[1]) &&
                   ((p2 & bytes[2]) == bytes[2]) &&
                   ((p3 & bytes[3]) == bytes[3]) &&
                   ((p4 & bytes[4]) == bytes[4]);
        }

        /// <summary>
        /// LITTLE-ENDIAN ONLY!!!
        /// </summary>
        public static byte[] ToByteArray(Pin pin)
        {
            // Returns eight bytes, which callers index 0 to 4 as ports 0 to 4.
            return BitConverter.GetBytes((long)pin);
        }

        #endregion

        #region Port Control

        /// <summary>
        /// Maps 0 to 4 onto Port; any other number writes nothing and raises no error.
        /// </summary>
        public void SetPort(uint port, byte data)
        {
            switch (port)
            {
                case 0:
                    {
                        SetPort(Port.Zero, data); break;
                    }
                case 1:
                    {
                        SetPort(Port.One, data); break;
                    }
                case 2:
                    {
                        SetPort(Port.Two, data); break;
                    }
                case 3:
                    {
                        SetPort(Port.Three, data); break;
                    }
                case 4:
                    {
                        SetPort(Port.Four, data); break;
                    }
            }
        }

        /// <summary>
        /// Writes data to one port's output register as a command byte followed by the value. The
        /// checks are separate ifs, so a Port value outside Zero to Four still selects the address
        /// but sends nothing.
        /// </summary>
        public void SetPort(Port port, byte data)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                if (port == Port.Zero)
                {
                    I2CModule.Write(new byte[] { PORT0_WRITE, data });
                }
                if (port == Port.One)
                {
                    I2CModule.Write(new byte[] { PORT1_WRITE, data });
                }
                if (port == Port.Two)
                {
                    I2CModule.Write(new byte[] { PORT2_WRITE, data });
                }
                if (port == Port.Three)
                {
                    I2CModule.Write(new byte[] { PORT3_WRITE, data });
                }
                if (port == Port.Four)
                {
                    I2CModule.Write(new byte[] { PORT4_WRITE, data });
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"SetPort({EnumDescription.GetDescription(port)},0x{data:X2})", ex);
            }
        }

        /// <summary>
        /// Packs the five bytes in port order and passes them to the array overload.
        /// </summary>
        public void SetPorts(byte portZero, byte portOne, byte portTwo, byte portThree, byte portFour)
            => SetPorts(new byte[] { portZero, portOne, portTwo, portThree, portFour });

        /// <summary>
        /// Writes all five output registers in one transfer. The length check runs before any bus
        /// traffic, and a null array fails at ports.Length with NullReferenceException.
        /// </summary>
        public void SetPorts(byte[] ports)
        {
            if (ports.Length != 5) throw new ArgumentException("Port array needs to be of size 5", "ports");

            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                // The command byte is followed by the five data bytes in one write, port 0 first,
                // so array order is port order.
                I2CModule.Write(new byte[] { 0x88 }.Concat(ports).ToArray());
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress,
                                              $"SetPorts(0x{ports[0]:X2}, 0x{ports[1]:X2}, 0x{ports[2]:X2}, 0x{ports[3]:X2}, 0x{ports[4]:X2})", ex);
            }
        }

        /// <summary>
        /// Each byte is a mask for its port: toggleOn ORs the masks into the current levels,
        /// otherwise the masked bits are cleared, and then all ports are written at once. Example:
        /// port 0 reading 0x0F with mask 0x03 and toggleOn false gives 0x0C. A zero mask writes
        /// that port back as read.
        /// </summary>
        public void TogglePorts(bool toggleOn, byte port0, byte port1, byte port2, byte port3, byte port4)
        {
            GetPorts(out byte original0, out byte original1, out byte original2, out byte original3, out byte original4);
            if (toggleOn)
            {
                original0 |= port0;
                original1 |= port1;
                original2 |= port2;
                original3 |= port3;
                original4 |= port4;
            }
            else
            {
                original0 &= (byte)~port0;
                original1 &= (byte)~port1;
                original2 &= (byte)~port2;
                original3 &= (byte)~port3;
                original4 &= (byte)~port4;
            }

            SetPorts(original0, original1, original2, original3, original4);
        }

        /// <summary>
        /// Single-port form of TogglePorts: reads the port's input register, ORs in or clears the
        /// pins mask, and writes the output register. The other ports get no write.
        /// </summary>
        public void TogglePort(bool toggleOn, Port port, byte pins)
        {
            GetPort(port, out byte original);
            if (toggleOn) original |= pins;
            else original &= (byte)~pins;
            SetPort(port, original);
        }

        /// <summary>
        /// True only when every bit in pins is set, so pins 0 always gives true. Example: data 0x0B
        /// gives true for pins 0x03 and false for pins 0x05.
        /// </summary>
        public bool GetPortToggled(Port port, byte pins)
        {
            GetPort(port, out var data);
            return (data & pins) == pins;
        }

        /// <summary>
        /// The same all-bits test applied to all five ports from one read; every port must pass for
        /// the result to be true.
        /// </summary>
        public bool GetPortsToggled(byte port0, byte port1, byte port2, byte port3, byte port4)
        {
            GetPorts(out var p0, out var p1, out var p2, out var p3, out var p4);

            bool result = true;

            result &= (p0 & port0) == port0;
            result &= (p1 & port1) == port1;
            result &= (p2 & port2) == port2;
            result &= (p3 & port3) == port3;
            result &= (p4 & port4) == port4;

            return result;
        }

        /// <summary>
        /// Casts with no range check, so a number above 4 reaches the default branch of
        /// GetPort(Port) and throws ChipException with "Invalid Port".
        /// </summary>
        public void GetPort(uint port, out byte data)
        {
            GetPort((Port)port, out data);
        }

        /// <summary>
        /// A one-byte write selects one port's input register, then one byte is read.
        /// </summary>
        public void GetPort(Port port, out byte data)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                switch (port)
                {
                    case Port.Zero:
                        I2CModule.Write(new byte[] { PORT0_READ });
                        break;
                    case Port.One:
                        I2CModule.Write(new byte[] { PORT1_READ });
                        break;
                    case Port.Two:
                        I2CModule.Write(new byte[] { PORT2_READ });
                        break;
                    case Port.Three:
                        I2CModule.Write(new byte[] { PORT3_READ });
                        break;
                    case Port.Four:
                        I2CModule.Write(new byte[] { PORT4_READ });
                        break;
                    default:
                        // Thrown before any read. It is not a driver exception, so the catch below
                        // lets it pass unchanged.
                        throw new ChipException(chipName, I2CAddress, $"GetPort({EnumDescription.GetDescription(port)},out 0xXX)", "Invalid Port");
                }

                I2CModule.Read(1, out byte[] result);
                data = result[0];
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetPort({EnumDescription.GetDescription(port)},out 0xXX)", ex);
            }
        }

        /// <summary>
        /// Splits the five-byte read into separate values. If the module returned fewer than five
        /// bytes, the indexing throws IndexOutOfRangeException.
        /// </summary>
        public void GetPorts(out byte portZero, out byte portOne, out byte portTwo, out byte portThree, out byte portFour)
        {
            byte[] data = GetPorts();

            portZero = data[0];
            portOne = data[1];
            portTwo = data[2];
            portThree = data[3];
            portFour = data[4];
        }

        /// <summary>
        /// Reads the five input registers in one transfer, port 0 first. The module's array is
        /// returned as is, and TogglePin and TogglePins modify it in place before writing it back.
        /// </summary>
        public byte[] GetPorts()
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { 0x80 });

                I2CModule.Read(5, out byte[] result);

                return result;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetPorts", ex);
            }
        }
        #endregion
    }
}
