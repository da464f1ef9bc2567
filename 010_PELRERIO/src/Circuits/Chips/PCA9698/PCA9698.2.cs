using System;
using System.ComponentModel;

using PELRERIO.Cards;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;

using PELRERIO.Utilities;

using PELRERIO.Circuits.Chips.Exceptions;

namespace PELRERIO.Circuits.Chips.PCA9698
{
    /// <summary>
    /// The PCA9698 class encapsulates all methods form the 
    /// PCA9698 device.
    /// </summary>
    public class PCA9698
    {
        #region constants
        /// <summary>
        /// When makeing several consecutive writes, the 
        /// autocrement flag has to be activated for registers. This bit is 
        /// added to the output pins configuration and the input/output port. 
        /// Data is registered at every rising edge of the acknowledge clock 
        /// pulse. After the last byte has been written, the auto-increment 
        /// flag is cleared and the pointer points to one beyond the last 
        /// byte stored. If a read is sent during this time, the master will read out undefined data.
        /// </summary>
        private const byte autoIncrementRead = 128;

        /// <summary>
        /// The output pins port 0 configuration address (Should be ORed with autoincrement bit).
        /// </summary>
        private const byte port0OutputConfig = 24;
        /// <summary>
        /// The I/O port 0 address (Should be ORed with sutoincrement bit).
        /// </summary>
        private const byte port0Write = 8;

        /// <summary>
        /// The output pins port 1 configuration address (Should be ORed with autoincrement bit).
        /// </summary>
        private const byte port1OutputConfig = 25;

        /// <summary>
        /// The I/O port 1 address (Should be ORed with sutoincrement bit).
        /// </summary>
        private const byte port1Write = 9;

        /// <summary>
        /// The output pins port 2 configuration address (Should be ORed with autoincrement bit).
        /// </summary>
        private const byte port2OutputConfig = 26;

        /// <summary>
        /// The I/O port 2 address (Should be ORed with sutoincrement bit).
        /// </summary>
        private const byte port2Write = 10;

        /// <summary>
        /// The output pins port 3 configuration address (Should be ORed with autoincrement bit).
        /// </summary>
        private const byte port3OutputConfig = 27;

        /// <summary>
        /// The I/O port 3 address (Should be ORed with sutoincrement bit).
        /// </summary>
        private const byte port3Write = 11;

        /// <summary>
        /// The output pins port 4 configuration address (Should be ORed with autoincrement bit).
        /// </summary>
        private const byte port4OutputConfig = 28;

        /// <summary>
        /// The I/O port 4 address (Should be ORed with sutoincrement bit).
        /// </summary>
        private const byte port4Write = 12;

        /// <summary>
        /// An output output pin value.
        /// </summary>
        private const byte outConfigOutput = Byte.MinValue;

        /// <summary>
        /// An input output pin value.
        /// </summary>
        private const byte outConfigInput = Byte.MaxValue;

        /// <summary>
        /// The Outputs drivers Ipu or Ipd configuration address
        /// </summary>
        private const byte portSinkConfig = 40;
        #endregion

        #region properties
        /// <summary>
        /// Designates the I2C address of the PCA9698 instance. Setted on instanciation.
        /// </summary>
        public byte I2CAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// The module I2C where is the PCA9698 instance connected.
        /// </summary>
        private Interface_I2CModule I2CModule
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the chipname, that is accessing the Module. Used to provide better user feedback.
        /// </summary>
        private readonly string chipName = "PCA9698";
        #endregion

        #region constructors
        /// <summary>
        /// Creates a new instance of PCA9698.
        /// </summary>
        /// <param name="i2CModule">The I2C where the PCA9698 instance resides.</param>
        /// <param name="i2CAddress">The address where the PCA9698 number is connect on the I2C.</param>
        public PCA9698(Interface_I2CModule i2CModule, byte i2CAddress)
        {

            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");

        }
        #endregion

        #region public methods
        /// <summary>
        /// Sets the outputs driver configuration of all ports. It can take OutConfig.Output or OutConfig.Input
        /// </summary>
        /// <param name="outConfigPort0">Output or Input configuration on Port 0.</param>
        /// <param name="outConfigPort1">Output or Input configuration on Port 1.</param>
        /// <param name="outConfigPort2">Output or Input configuration on Port 2.</param>
        /// <param name="outConfigPort3">Output or Input configuration on Port 3.</param>
        /// <param name="outConfigPort4">Output or Input configuration on Port 4.</param>
        public void SetOutConfig(OutConfig outConfigPort0, OutConfig outConfigPort1, OutConfig outConfigPort2, OutConfig outConfigPort3, OutConfig outConfigPort4)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                if (outConfigPort0 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { port0OutputConfig, outConfigInput });
                }
                else
                if (outConfigPort0 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { port0OutputConfig, outConfigOutput });
                }

                if (outConfigPort1 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { port1OutputConfig, outConfigInput });
                }
                else
                if (outConfigPort1 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { port1OutputConfig, outConfigOutput });
                }

                if (outConfigPort2 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { port2OutputConfig, outConfigInput });
                }
                else
                if (outConfigPort2 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { port2OutputConfig, outConfigOutput });
                }

                if (outConfigPort3 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { port3OutputConfig, outConfigInput});
                }
                else
                if (outConfigPort3 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { port3OutputConfig, outConfigOutput });
                }

                if (outConfigPort4 == OutConfig.Input)
                {
                    I2CModule.Write(new byte[] { port4OutputConfig, outConfigInput });
                }
                else
                if (outConfigPort4 == OutConfig.Output)
                {
                    I2CModule.Write(new byte[] { port4OutputConfig, outConfigOutput });
                }
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("SetOutConfing({0},{1},{2},{3},{4})", outConfigPort0.GetDescription(), outConfigPort1.GetDescription(), outConfigPort2.GetDescription(), outConfigPort3.GetDescription(), outConfigPort4.GetDescription()), e);
            }
        }

        /// <summary>
        /// Sets the outputs driver configuration of a port. It can take OutConfig.Output or OutConfig.Input
        /// </summary>
        /// <param name="port">The Port configuration can take from 0 to 4</param>
        /// <param name="outConfig">Output or Input configuration on a port..</param>
        public void SetOutConfig(uint port, OutConfig outConfig)
        {
            if (outConfig == OutConfig.DoNothing)
                return;

            switch (port)
            {
                case 0:
                    { SetOutConfig(outConfig, OutConfig.DoNothing, OutConfig.DoNothing, OutConfig.DoNothing, OutConfig.DoNothing); break; }
                case 1:
                    { SetOutConfig(OutConfig.DoNothing, outConfig, OutConfig.DoNothing, OutConfig.DoNothing, OutConfig.DoNothing); break; }
                case 2:
                    { SetOutConfig(OutConfig.DoNothing, OutConfig.DoNothing, outConfig, OutConfig.DoNothing, OutConfig.DoNothing); break; }
                case 3:
                    { SetOutConfig(OutConfig.DoNothing, OutConfig.DoNothing, OutConfig.DoNothing, outConfig, OutConfig.DoNothing); break; }
                case 4:
                    { SetOutConfig(OutConfig.DoNothing, OutConfig.DoNothing, OutConfig.DoNothing, OutConfig.DoNothing, outConfig); break; }
            }
        }

        /// <summary>
        /// Sets the outputs drivers configuration of pins. It can take OutStructureConfig.Source or OutStructureConfig.Sink
        /// </summary>
        /// <param name="port">The port number it can take from 0 to 4.</param>
        /// <param name="outStructure">The output pin configuration it can be OutStructureConfig.Source or OutStructureConfig.Sink.</param>
        public void SetOutStructureConfig(uint port, OutStructureConfig outStructure)
        {
            switch (port)
            {
                case 0:
                    {
                        SetOutStructureConfig(outStructure, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing);
                        break;
                    }
                case 1:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing, outStructure, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing);
                        break;
                    }
                case 2:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, outStructure, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing);
                        break;
                    }
                case 3:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, outStructure, OutStructureConfig.DoNothing);
                        break;
                    }
                case 4:
                    {
                        SetOutStructureConfig(OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, OutStructureConfig.DoNothing, outStructure);
                        break;
                    }
            }
        }

        /// <summary>
        /// Configures the output drivers of all ports. It can take OutStructureConfig.Source or OutStructureConfig.Sink.
        /// </summary>
        /// <param name="outStructurePort0">The Output structure configuration of port 0 configuration can take OutStructureConfig.Source or OutStructureConfig.Sink.</param>
        /// <param name="outStructurePort1">The Output structure configuration of port 1 configuration can take OutStructureConfig.Source or OutStructureConfig.Sink.</param>
        /// <param name="outStructurePort2">The Output structure configuration of port 2 configuration can take OutStructureConfig.Source or OutStructureConfig.Sink.</param>
        /// <param name="outStructurePort3">The Output structure configuration of port 3 configuration can take OutStructureConfig.Source or OutStructureConfig.Sink.</param>
        /// <param name="outStructurePort4">The Output structure configuration of port 4 configuration can take OutStructureConfig.Source or OutStructureConfig.Sink.</param>
        public void SetOutStructureConfig(OutStructureConfig outStructurePort0, OutStructureConfig outStructurePort1,
            OutStructureConfig outStructurePort2, OutStructureConfig outStructurePort3, OutStructureConfig outStructurePort4)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { portSinkConfig });
                I2CModule.Read(1, out byte[] data);

                byte value = data[0];

                if (outStructurePort0 == OutStructureConfig.Sink)
                {
                    value = (byte)(value & (~0x0F));
                }
                else
                if (outStructurePort0 == OutStructureConfig.Source)
                {
                    value = (byte)(value | (0x0F));
                }

                if (outStructurePort1 == OutStructureConfig.Sink)
                {
                    value = (byte)(value & (~0x10));
                }
                else
                if (outStructurePort1 == OutStructureConfig.Source)
                {
                    value = (byte)(value | 0x10);
                }

                if (outStructurePort2 == OutStructureConfig.Sink)
                {
                    value = (byte)(value & (~0x20));
                }
                else
                if (outStructurePort2 == OutStructureConfig.Source)
                {
                    value = (byte)(value | 0x20);
                }

                if (outStructurePort3 == OutStructureConfig.Sink)
                {
                    value = (byte)(value & (~0x40));
                }
                else
                if (outStructurePort3 == OutStructureConfig.Source)
                {
                    value = (byte)(value | 0x40);
                }

                if (outStructurePort4 == OutStructureConfig.Sink)
                {
                    value = (byte)(value & (~0x80));
                }
                else
                if (outStructurePort4 == OutStructureConfig.Source)
                {
                    value = (byte)(value | 0x80);
                }

                I2CModule.Write(new byte[] { portSinkConfig, value });
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("SetOutStructureConfig({0},{1},{2},{3},{4})", outStructurePort0.GetDescription(), outStructurePort1.GetDescription(),
                    outStructurePort2.GetDescription(), outStructurePort3.GetDescription(), outStructurePort4.GetDescription()), e);
            }
            GetOutStructureConfig(out OutStructureConfig out0, out OutStructureConfig out1, out OutStructureConfig out2, out OutStructureConfig out3, out OutStructureConfig out4);
        }

        /// <summary>
        /// Gets the outputs drivers configuration of pins.
        /// </summary>
        /// <param name="outStructurePort0">The output structure drivers configuration of port 0.</param>
        /// <param name="outStructurePort1">The output structure drivers configuration of port 1.</param>
        /// <param name="outStructurePort2">The output structure drivers configuration of port 2.</param>
        /// <param name="outStructurePort3">The output structure drivers configuration of port 3.</param>
        /// <param name="outStructurePort4">The output structure drivers configuration of port 4.</param>
        public void GetOutStructureConfig(out OutStructureConfig outStructurePort0, out OutStructureConfig outStructurePort1,
            out OutStructureConfig outStructurePort2, out OutStructureConfig outStructurePort3, out OutStructureConfig outStructurePort4)
        {
            outStructurePort0 = OutStructureConfig.DoNothing;
            outStructurePort1 = OutStructureConfig.DoNothing;
            outStructurePort2 = OutStructureConfig.DoNothing;
            outStructurePort3 = OutStructureConfig.DoNothing;
            outStructurePort4 = OutStructureConfig.DoNothing;

            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { portSinkConfig });
                I2CModule.Read(1, out byte[] data);

                byte readValue = data[0];

                if ((readValue & 0x0F) == 0x0F)
                {
                    outStructurePort0 = OutStructureConfig.Source;
                }
                else
                if ((readValue & 0x0F) == 0x00)
                {
                    outStructurePort0 = OutStructureConfig.Sink;
                }
                else
                {
                    outStructurePort0 = OutStructureConfig.DoNothing;
                }

                if ((readValue & 0x10) == 0x10)
                {
                    outStructurePort1 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort1 = OutStructureConfig.Sink;
                }

                if ((readValue & 0x20) == 0x20)
                {
                    outStructurePort2 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort2 = OutStructureConfig.Sink;
                }

                if ((readValue & 0x40) == 0x40)
                {
                    outStructurePort3 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort3 = OutStructureConfig.Sink;
                }

                if ((readValue & 0x80) == 0x80)
                {
                    outStructurePort4 = OutStructureConfig.Source;
                }
                else
                {
                    outStructurePort4 = OutStructureConfig.Sink;
                }


            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("GetOutStructureConfig({0},{1},{2},{3},{4})", outStructurePort0.GetDescription(), outStructurePort1.GetDescription(),
                    outStructurePort2.GetDescription(), outStructurePort3.GetDescription(), outStructurePort4.GetDescription()), e);
            }
        }

        /// <summary>
        /// Gets the outputs driver configuration of all ports. 
        /// </summary>
        /// <param name="outConfig0">Output or Input configuration of port 0.</param>
        /// <param name="outConfig1">Output or Input configuration of port 1.</param>
        /// <param name="outConfig2">Output or Input configuration of port 2.</param>
        /// <param name="outConfig3">Output or Input configuration of port 3.</param>
        /// <param name="outConfig4">Output or Input configuration of port 4.</param>
        public void GetOutConfig(out OutConfig outConfig0, out OutConfig outConfig1, out OutConfig outConfig2, out OutConfig outConfig3, out OutConfig outConfig4)
        {
            outConfig0 = OutConfig.DoNothing;
            outConfig1 = OutConfig.DoNothing;
            outConfig2 = OutConfig.DoNothing;
            outConfig3 = OutConfig.DoNothing;
            outConfig4 = OutConfig.DoNothing;

            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { port0OutputConfig });
                I2CModule.Read(1, out byte[] data);
                outConfig0 = data[0] == outConfigOutput ? OutConfig.Output : (data[0] == outConfigInput ? OutConfig.Input : OutConfig.DoNothing);
                I2CModule.Write(new byte[] { port1OutputConfig });
                I2CModule.Read(1, out data);
                outConfig1 = data[0] == outConfigOutput ? OutConfig.Output : (data[0] == outConfigInput ? OutConfig.Input : OutConfig.DoNothing);
                I2CModule.Write(new byte[] { port2OutputConfig });
                I2CModule.Read(1, out data);
                outConfig2 = data[0] == outConfigOutput ? OutConfig.Output : (data[0] == outConfigInput ? OutConfig.Input : OutConfig.DoNothing);
                I2CModule.Write(new byte[] { port3OutputConfig });
                I2CModule.Read(1, out data);
                outConfig3 = data[0] == outConfigOutput ? OutConfig.Output : (data[0] == outConfigInput ? OutConfig.Input : OutConfig.DoNothing);
                I2CModule.Write(new byte[] { port4OutputConfig });
                I2CModule.Read(1, out data);
                outConfig4 = data[0] == outConfigOutput ? OutConfig.Output : (data[0] == outConfigInput ? OutConfig.Input : OutConfig.DoNothing);
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("GetOutConfig({0},{1},{2},{3},{4})",
                    outConfig0.GetDescription(), outConfig1.GetDescription(),
                    outConfig2.GetDescription(), outConfig3.GetDescription(), outConfig4.GetDescription()), e);
            }
        }

        /// <summary>
        /// Sets the value of a port. 
        /// </summary>
        /// <param name="port">The port desired to set.</param>
        /// <param name="data">The data to set at the port.</param>
        public void SetPort(uint port, byte data)
        {
            switch (port)
            {
                case 0:
                    { SetPort(Port.Zero, data); break; }
                case 1:
                    { SetPort(Port.One, data); break; }
                case 2:
                    { SetPort(Port.Two, data); break; }
                case 3:
                    { SetPort(Port.Three, data); break; }
                case 4:
                    { SetPort(Port.Four, data); break; }
            }
        }

        /// <summary>
        /// Sets the value of a port. 
        /// </summary>
        /// <param name="port">The port desired to set.</param>
        /// <param name="data">The data to set at the port.</param>
        public void SetPort(Port port, byte data)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                if (port == Port.Zero)
                {
                    I2CModule.Write(new byte[] { port0Write, data });
                }

                if (port == Port.One)
                {
                    I2CModule.Write(new byte[] { port1Write, data });
                }

                if (port == Port.Two)
                {
                    I2CModule.Write(new byte[] { port2Write, data });
                }

                if (port == Port.Three)
                {
                    I2CModule.Write(new byte[] { port3Write, data });
                }

                if (port == Port.Four)
                {
                    I2CModule.Write(new byte[] { port4Write, data });
                }
            }
            catch (AdqDriverException e) 
            {
                throw new ChipException(chipName, I2CAddress,string.Format("SetPort({0},0x{1:X2})", port.GetDescription(), data), e);
            }
        }

        /// <summary>
        /// Writes the specified value on the PCA9698 IOs ports using several consecutive write methods.
        /// This method should be used when writing the same port value has read.
        /// </summary>
        /// <param name="portZero">The Port 0 value.</param>
        /// <param name="portOne">The Port 1 value.</param>
        /// <param name="portTwo">The Port 2 value.</param>
        /// <param name="portThree">The Port 3 value.</param>
        /// <param name="portFour">The Port 4 value.</param>
        public void SetPorts(byte portZero, byte portOne, byte portTwo, byte portThree, byte portFour)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { port0Write, portZero });
                I2CModule.Write(new byte[] { port1Write, portOne});
                I2CModule.Write(new byte[] { port2Write, portTwo});
                I2CModule.Write(new byte[] { port3Write, portThree});
                I2CModule.Write(new byte[] { port4Write, portFour});
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress,string.Format("SetPorts(0x{0:X2}, 0x{1:X2}, 0x{2:X2}, 0x{3:X2}, 0x{4:X2})", portZero, portOne, portTwo, portThree, portFour),e);
            }
        }

        /// <summary>
        /// Gets the value of a port. 
        /// </summary>
        /// <param name="port">The port desired to get.</param>
        /// <param name="data">The data read at the port.</param>
        public void GetPort(uint port, out byte data)
        {
            data = 0;
            switch (port)
            {
                case 0:
                    { GetPort(Port.Zero, out data); break; }
                case 1:
                    { GetPort(Port.One, out data); break; }
                case 2:
                    { GetPort(Port.Two, out data); break; }
                case 3:
                    { GetPort(Port.Three, out data); break; }
                case 4:
                    { GetPort(Port.Four, out data); break; }
            }
        }

        /// <summary>
        /// Gets the value of a port. 
        /// </summary>
        /// <param name="port">The port desired to get.</param>
        /// <param name="data">The data read at the port.</param>
        public void GetPort(Port port, out byte data)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);

                I2CModule.Write(new byte[] { autoIncrementRead });
                I2CModule.Read(5, out byte[] data5bits);
                switch (port)
                {
                    case Port.Zero:
                        {
                            data = data5bits[0];
                            break;
                        }
                    case Port.One:
                        {
                            data = data5bits[1];
                            break;
                        }
                    case Port.Two:
                        {
                            data = data5bits[2];
                            break;
                        }
                    case Port.Three:
                        {
                            data = data5bits[3];
                            break;
                        }
                    case Port.Four:
                        {
                            data = data5bits[4];
                            break;
                        }
                    default:
                        {
                            throw new ChipException(chipName, I2CAddress, string.Format("GetPort({0},out 0xXX)", port.GetDescription()), "Invalid Port");

                        }
                }                    
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress,string.Format("GetPort({0},out 0xXX)", port.GetDescription()), e);
            }
        }

        /// <summary>
        /// Reads many ports of PCA9698 consequently using memory pointer with autoincrement.
        /// You should use this method when reading differents registers of the device.
        /// </summary>
        /// <param name="portZero">It is set with the value of port zero.</param>
        /// <param name="portOne">It is set with the value of port one.</param>
        /// <param name="portTwo">It is set with the value of port two.</param>
        /// <param name="portThree">It is set with the value of port three.</param>
        /// <param name="portFour">It is set with the value of port four.</param>
        public void GetPorts(out byte portZero, out byte portOne, out byte portTwo, out byte portThree, out byte portFour)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                 
                I2CModule.Write(new byte[] { autoIncrementRead });
                I2CModule.Read(5, out byte[] data5bits);

                portZero = data5bits[0];
                portOne = data5bits[1];
                portTwo = data5bits[2];
                portThree = data5bits[3];
                portFour = data5bits[4];
            }
            catch (AdqDriverException e) 
            {
                throw new ChipException(chipName, I2CAddress,"GetPort(out 0xXX, out 0xXX, out 0xXX, out 0xXX, out 0xXX)", e);
            }
        }
        #endregion

        #region enums
        /// <summary>
        /// The PCA9698 ports.
        /// </summary>
        public enum Port : uint
        {
            /// <summary>
            /// The port zero.
            /// </summary>
            [Description("Zero")]
            Zero = 0,
            /// <summary>
            /// The port one.
            /// </summary>
            [Description("One")]
            One = 1,
            /// <summary>
            /// The port two.
            /// </summary>
            [Description("Two")]
            Two = 2,
            /// <summary>
            /// The port three.
            /// </summary>
            [Description("Three")]
            Three = 3,
            /// <summary>
            /// The port four.
            /// </summary>
            [Description("Four")]
            Four = 4
        }

        /// <summary>
        /// The PCA9698 output configuration.
        /// </summary>
        public enum OutConfig : int
        {
            /// <summary>
            /// The pin type is configured to output.
            /// </summary>
            [Description("Output")]
            Output = 0,
            /// <summary>
            /// The pin type is configured to input.
            /// </summary>
            [Description("Input")]
            Input = 1,
            /// <summary>
            /// Don't set this port I/O configuration.
            /// </summary>
            [Description("Do Nothing")]
            DoNothing = 2,
        }

        /// <summary>
        /// The PCA9698 output drivers configuration.
        /// </summary>
        public enum OutStructureConfig :uint
        {
            /// <summary>
            /// The output type is a source.
            /// </summary>
            [Description("Source")]
            Source = 0,

            /// <summary>
            /// The output type is a sink.
            /// </summary>
            [Description("Sink")]
            Sink = 1,

            /// <summary>
            /// Don't set this port I/O configuration.
            /// </summary>
            [Description("Do Nothing")]
            DoNothing = 2,

        }
        #endregion
    }
}
