using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using static PELRERIO.Cards.Constants.GlobalStructs;
using PELRERIO.Cards.Constants.Structures;

namespace PELRERIO.Cards
{
    public class GALLETEC_31_RB_X : I2CDevice
    {

        /// <summary>
        /// The together possibilitys of all relais of the GALLETEC 31 RB X.
        /// </summary>
        public enum RelayRB : uint
        {
            /// <summary>
            /// None.
            /// </summary>
            [Description("None")]
            None = 0,
            /// <summary>
            /// Relay number 0.
            /// </summary>
            [Description("R00")]
            R00 = 1 << 0,
            /// <summary>
            /// Relay number 1.
            /// </summary>
            [Description("R01")]
            R01 = 1 << 1,
            /// <summary>
            /// Relay number 2.
            /// </summary>
            [Description("R02")]
            R02 = 1 << 2,
            /// <summary>
            /// Relay number 3.
            /// </summary>
            [Description("R03")]
            R03 = 1 << 3,
            /// <summary>
            /// Relay number 4.
            /// </summary>
            [Description("R04")]
            R04 = 1 << 4,
            /// <summary>
            /// Relay number 5.
            /// </summary>
            [Description("R05")]
            R05 = 1 << 5,
            /// <summary>
            /// Relay number 6.
            /// </summary>
            [Description("R06")]
            R06 = 1 << 6,
            /// <summary>
            /// Relay number 7.
            /// </summary>
            [Description("R07")]
            R07 = 1 << 7,
            /// <summary>
            /// Relay number 8.
            /// </summary>
            [Description("R08")]
            R08 = 1 << 8,
            /// <summary>
            /// Relay number 9.
            /// </summary>
            [Description("R09")]
            R09 = 1 << 9,
            /// <summary>
            /// Relay number 10.
            /// </summary>
            [Description("R10")]
            R10 = 1 << 10,
            /// <summary>
            /// Relay number 11.
            /// </summary>
            [Description("R11")]
            R11 = 1 << 11,
            /// <summary>
            /// Relay number 12.
            /// </summary>
            [Description("R12")]
            R12 = 1 << 12,
            /// <summary>
            /// Relay number 13.
            /// </summary>
            [Description("R13")]
            R13 = 1 << 13,
            /// <summary>
            /// Relay number 14.
            /// </summary>
            [Description("R14")]
            R14 = 1 << 14,
            /// <summary>
            /// Relay number 15.
            /// </summary>
            [Description("R15")]
            R15 = 1 << 15,
            /// <summary>
            /// Relay number 16.
            /// </summary>
            [Description("R16")]
            R16 = 1 << 16,
            /// <summary>
            /// Relay number 17.
            /// </summary>
            [Description("R17")]
            R17 = 1 << 17,
            /// <summary>
            /// Relay number 18.
            /// </summary>
            [Description("R18")]
            R18 = 1 << 18,
            /// <summary>
            /// Relay number 19.
            /// </summary>
            [Description("R19")]
            R19 = 1 << 19,
            /// <summary>
            /// Relay number 20.
            /// </summary>
            [Description("R20")]
            R20 = 1 << 20,
            /// <summary>
            /// Relay number 21.
            /// </summary>
            [Description("R21")]
            R21 = 1 << 21,
            /// <summary>
            /// Relay number 22.
            /// </summary>
            [Description("R22")]
            R22 = 1 << 22,
            /// <summary>
            /// Relay number 23.
            /// </summary>
            [Description("R23")]
            R23 = 1 << 23,
            /// <summary>
            /// Relay number 24.
            /// </summary>
            [Description("R24")]
            R24 = 1 << 24,
            /// <summary>
            /// Relay number 25.
            /// </summary>
            [Description("R25")]
            R25 = 1 << 25,
            /// <summary>
            /// Relay number 26.
            /// </summary>
            [Description("R26")]
            R26 = 1 << 26,
            /// <summary>
            /// Relay number 27.
            /// </summary>
            [Description("R27")]
            R27 = 1 << 27,
            /// <summary>
            /// Relay number 28.
            /// </summary>
            [Description("R28")]
            R28 = 1 << 28,
            /// <summary>
            /// Relay number 29.
            /// </summary>
            [Description("R29")]
            R29 = 1 << 29,
            /// <summary>
            /// Relay number 30.
            /// </summary>
            [Description("R30")]
            R30 = 1 << 30,
            /// <summary>
            /// Relay number 31.
            /// </summary>
            [Description("R31")]
            R31 = (uint)1 << 31,
            /// <summary>
            /// All relays.
            /// </summary>
            [Description("All")]
            All = 0xFFFFFFFF
        }

        /// <summary>
        /// An enumeration containing the available versions of the RB-32 module.
        /// Use this to check that the relay you are trying to set is available in 
        /// the version of module you are controlling.
        /// </summary>
        public enum Galletec31RBXBoardVersion
        {
            /// <summary>
            /// The 32 relais version.
            /// </summary>
            [Description("GALLETEC 31 RB 32")]
            RelayAmountThirtyTwo,
            /// <summary>
            /// The 24 relais version with only 16 inputs relais.
            /// </summary>
            [Description("GALLETEC 31 RB 16/8")]
            RelayAmountSixteenAndEight,
            /// <summary>
            /// The 24 relais version with only 16 inputs relais for SCU.
            /// </summary>
            [Description("GALLETEC SCU RB 16/8")]
            RelayAmountSixteenAndEightForSCU,
            /// <summary>
            /// For the version before we kept the connection.
            /// </summary>
            [Description("GALLETEC 31 RB MIX")]
            RelayAmountUnknown
        }
        /// <summary>
        /// Version of this GALLETEC Relay Board.
        /// </summary>
        public Galletec31RBXBoardVersion Version { get; private set; }

        private Eeprom eeprom;
        private PCA9698 pCA9698;
        private I2CPath i2CPath;

        public GALLETEC_31_RB_X(Interface_I2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, Galletec31RBXBoardVersion version, List<ItemHeader> data)
        {
            if (i2CModule is null)
            {
                throw new ArgumentNullException(nameof(i2CModule));
            }
            this.i2CModule = i2CModule;

            if (i2CPath == null)
            {
                this.i2CPath = new I2CPath(i2CModule);
            }
            else
            {
                this.i2CPath = i2CPath;
            }
            base.I2CPath = i2CPath;

            this.data = data;
            foreach (var item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    base.FactorySignature = ((Constants.Structures.FactorySignature)item).Signature;
                    break;
                }
            }

            Version = version;

            pCA9698 = new PCA9698(base.i2CModule, 96);
            this.i2CPath.InsertLast(i2CAddressMuxer, 1, 0);
            eeprom = new Eeprom(base.i2CModule, 80, this.i2CPath);


            switch (Version)
            {
                case Galletec31RBXBoardVersion.RelayAmountThirtyTwo:
                case Galletec31RBXBoardVersion.RelayAmountSixteenAndEight:
                case Galletec31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                case Galletec31RBXBoardVersion.RelayAmountUnknown:
                    this.i2CPath.Enter();
                    pCA9698.SetOutConfig
                            (
                                PCA9698.OutConfig.Output,   //Port 0: It was Output
                                PCA9698.OutConfig.Output,   //Port 1: It was Output
                                PCA9698.OutConfig.DoNothing,   //Port 2: This stays input
                                PCA9698.OutConfig.Output,   //Port 3: It was Output
                                PCA9698.OutConfig.Output    //Port 4: It was Output
                        );
                    this.i2CPath.Leave();
                    break;
                default:
                    throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
            }
        }



        public void Reset()
        {
            SetRelays(RelayRB.All, Constants.GlobalEnums.Mode.Off);
        }

        /// <summary>
        /// Set a certain relay
        /// </summary>
        /// <param name="relay">The relay(s) to set.</param>
        /// <param name="mode">The mode in wich to set the given relay.</param>
        public void SetRelays(RelayRB relay, GlobalEnums.Mode mode)
        {
            try
            {
                i2CModule.Acquire();

                if (relay == RelayRB.All)
                {
                    switch (Version)
                    {
                        case Galletec31RBXBoardVersion.RelayAmountThirtyTwo:
                            break;
                        case Galletec31RBXBoardVersion.RelayAmountSixteenAndEight:
                        case Galletec31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                            //Blank out the unused bits of the RelayRB so that it does no affect the outputs.
                            //This can be considered as a safety measure so that the unused bits are not affecting any mask and the user does not get a false exception.
                            uint mask = ((uint)RelayRB.R17 + (uint)RelayRB.R19 + (uint)RelayRB.R21 + (uint)RelayRB.R23 + (uint)RelayRB.R25 + (uint)RelayRB.R27 + (uint)RelayRB.R29 + (uint)RelayRB.R31);  //masks the all 16/8 configuration
                            relay = (RelayRB)((uint)relay & ~(mask));
                            break;
                        default:
                            throw new NotSupportedException("The board version is not supported.");
                    }
                }
                //Check to make sure that the relay you want to set is available on the version module you are using.
                CheckRelayWithVersion(relay);


                i2CPath.Enter();
                pCA9698.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
                switch (mode)
                {
                    case Constants.GlobalEnums.Mode.On:
                        WriteRelayToByte(relay, ref port0, ref port1, ref port3, ref port4, true);
                        break;

                    case Constants.GlobalEnums.Mode.Off:
                        WriteRelayToByte(relay, ref port0, ref port1, ref port3, ref port4, false);
                        break;

                    case Constants.GlobalEnums.Mode.OnExclusiv:
                        port0 = port1 = port3 = port4 = 0;
                        WriteRelayToByte(relay, ref port0, ref port1, ref port3, ref port4, true);
                        pCA9698.SetPort(PCA9698.Port.Zero, port0);
                        pCA9698.SetPort(PCA9698.Port.One, port1);
                        pCA9698.SetPort(PCA9698.Port.Three, port3);
                        pCA9698.SetPort(PCA9698.Port.Four, port4);
                        break;
                }
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Read the status of all relays
        /// </summary>
        /// <param name="relay">The relays that are currently on.</param>
        public void GetRelays(out RelayRB relay)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9698.GetPorts(out byte port0, out byte port1, out _, out byte port3, out byte port4);
                ByteToRelay(port0, port1, port3, port4, out relay);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void WriteEeprom(ushort address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Check to make sure that the relay you want to set is available on the version module you are using.
        /// </summary>
        /// <param name="relay">The relay you want to control.</param>
        /// <exception cref="System.NotSupportedException">not supported versions and 32bit version fault</exception>
        private void CheckRelayWithVersion(RelayRB relay)
        {
            switch (Version)
            {
                case Galletec31RBXBoardVersion.RelayAmountSixteenAndEight:
                case Galletec31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                    var exclusionMask = ((uint)RelayRB.R17 + (uint)RelayRB.R19 + (uint)RelayRB.R21 + (uint)RelayRB.R23 + (uint)RelayRB.R25 + (uint)RelayRB.R27 + (uint)RelayRB.R29 + (uint)RelayRB.R31);  //masks the special 16/8 configuration
                    if ((((uint)relay & exclusionMask)) > 0)
                    {
                        throw new ArgumentException("This relay board does not support all of the input relays.");
                    }
                    break;

                case Galletec31RBXBoardVersion.RelayAmountThirtyTwo:
                case Galletec31RBXBoardVersion.RelayAmountUnknown:
                    //Since We have all the  32 relays on the board and the Unknownwe have some relays avalible in any case.
                    break;
                default:
                    throw new System.NotSupportedException("The board version is not supported.");
            }
        }

        /// <summary>
        /// Convert the ports of a PCA9698 to a RelayBoard-Relais-enumeration.
        /// </summary>
        /// <param name="port0">The value of the port0 of the PCA9698.</param>
        /// <param name="port1">The value of the port1 of the PCA9698.</param>
        /// <param name="port3">The value of the port3 of the PCA9698.</param>
        /// <param name="port4">The value of the port4 of the PCA9698.</param>
        /// <param name="relay">Relais-enumeration.</param>
        private void ByteToRelay(byte port0, byte port1, byte port3, byte port4, out RelayRB relay)
        {
            relay = RelayRB.None;
            if (BitOperations.GetBit(port0, 7)) relay |= RelayRB.R00;
            if (BitOperations.GetBit(port0, 6)) relay |= RelayRB.R01;
            if (BitOperations.GetBit(port0, 5)) relay |= RelayRB.R02;
            if (BitOperations.GetBit(port0, 4)) relay |= RelayRB.R03;
            if (BitOperations.GetBit(port0, 3)) relay |= RelayRB.R04;
            if (BitOperations.GetBit(port0, 2)) relay |= RelayRB.R05;
            if (BitOperations.GetBit(port0, 1)) relay |= RelayRB.R06;
            if (BitOperations.GetBit(port0, 0)) relay |= RelayRB.R07;

            if (BitOperations.GetBit(port1, 7)) relay |= RelayRB.R08;
            if (BitOperations.GetBit(port1, 6)) relay |= RelayRB.R09;
            if (BitOperations.GetBit(port1, 5)) relay |= RelayRB.R10;
            if (BitOperations.GetBit(port1, 4)) relay |= RelayRB.R11;
            if (BitOperations.GetBit(port1, 3)) relay |= RelayRB.R12;
            if (BitOperations.GetBit(port1, 2)) relay |= RelayRB.R13;
            if (BitOperations.GetBit(port1, 1)) relay |= RelayRB.R14;
            if (BitOperations.GetBit(port1, 0)) relay |= RelayRB.R15;

            if (BitOperations.GetBit(port3, 7)) relay |= RelayRB.R16;
            if (BitOperations.GetBit(port3, 6)) relay |= RelayRB.R17;
            if (BitOperations.GetBit(port3, 5)) relay |= RelayRB.R18;
            if (BitOperations.GetBit(port3, 4)) relay |= RelayRB.R19;
            if (BitOperations.GetBit(port3, 3)) relay |= RelayRB.R20;
            if (BitOperations.GetBit(port3, 2)) relay |= RelayRB.R21;
            if (BitOperations.GetBit(port3, 1)) relay |= RelayRB.R22;
            if (BitOperations.GetBit(port3, 0)) relay |= RelayRB.R23;

            if (BitOperations.GetBit(port4, 7)) relay |= RelayRB.R24;
            if (BitOperations.GetBit(port4, 6)) relay |= RelayRB.R25;
            if (BitOperations.GetBit(port4, 5)) relay |= RelayRB.R26;
            if (BitOperations.GetBit(port4, 4)) relay |= RelayRB.R27;
            if (BitOperations.GetBit(port4, 3)) relay |= RelayRB.R28;
            if (BitOperations.GetBit(port4, 2)) relay |= RelayRB.R29;
            if (BitOperations.GetBit(port4, 1)) relay |= RelayRB.R30;
            if (BitOperations.GetBit(port4, 0)) relay |= RelayRB.R31;
        }

        /// <summary>
        /// Write the relay-enumartion into the PCA-9698-port-variables.
        /// </summary>
        /// <param name="relay">Which relay to change.</param>
        /// <param name="portZero">PCA-9698-port, to write the byte value from.</param>
        /// <param name="portOne">PCA-9698-port, to write the byte value from.</param>
        /// <param name="portThree">PCA-9698port, to write the byte value from.</param>
        /// <param name="portFour">PCA-9698port, to write the byte value from.</param>
        /// <param name="bitOn">If the relay should be on or off.</param>
        private void WriteRelayToByte(RelayRB relay, ref byte portZero, ref byte portOne, ref byte portThree, ref byte portFour, bool bitOn)
        {

            if ((((uint)relay & 0xFF)) > 0)
            {
                if (relay.HasFlag(RelayRB.R00)) portZero = BitOperations.SetBit(portZero, 7, bitOn);
                if (relay.HasFlag(RelayRB.R01)) portZero = BitOperations.SetBit(portZero, 6, bitOn);
                if (relay.HasFlag(RelayRB.R02)) portZero = BitOperations.SetBit(portZero, 5, bitOn);
                if (relay.HasFlag(RelayRB.R03)) portZero = BitOperations.SetBit(portZero, 4, bitOn);
                if (relay.HasFlag(RelayRB.R04)) portZero = BitOperations.SetBit(portZero, 3, bitOn);
                if (relay.HasFlag(RelayRB.R05)) portZero = BitOperations.SetBit(portZero, 2, bitOn);
                if (relay.HasFlag(RelayRB.R06)) portZero = BitOperations.SetBit(portZero, 1, bitOn);
                if (relay.HasFlag(RelayRB.R07)) portZero = BitOperations.SetBit(portZero, 0, bitOn);

                pCA9698.SetPort(PCA9698.Port.Zero, portZero);
            }

            if ((((uint)relay & 0xFF00)) > 0)
            {
                if (relay.HasFlag(RelayRB.R08)) portOne = BitOperations.SetBit(portOne, 7, bitOn);
                if (relay.HasFlag(RelayRB.R09)) portOne = BitOperations.SetBit(portOne, 6, bitOn);
                if (relay.HasFlag(RelayRB.R10)) portOne = BitOperations.SetBit(portOne, 5, bitOn);
                if (relay.HasFlag(RelayRB.R11)) portOne = BitOperations.SetBit(portOne, 4, bitOn);
                if (relay.HasFlag(RelayRB.R12)) portOne = BitOperations.SetBit(portOne, 3, bitOn);
                if (relay.HasFlag(RelayRB.R13)) portOne = BitOperations.SetBit(portOne, 2, bitOn);
                if (relay.HasFlag(RelayRB.R14)) portOne = BitOperations.SetBit(portOne, 1, bitOn);
                if (relay.HasFlag(RelayRB.R15)) portOne = BitOperations.SetBit(portOne, 0, bitOn);

                pCA9698.SetPort(PCA9698.Port.One, portOne);
            }

            if ((((uint)relay & 0xFF0000)) > 0)
            {
                if (relay.HasFlag(RelayRB.R16)) portThree = BitOperations.SetBit(portThree, 7, bitOn);
                if (relay.HasFlag(RelayRB.R17)) portThree = BitOperations.SetBit(portThree, 6, bitOn);
                if (relay.HasFlag(RelayRB.R18)) portThree = BitOperations.SetBit(portThree, 5, bitOn);
                if (relay.HasFlag(RelayRB.R19)) portThree = BitOperations.SetBit(portThree, 4, bitOn);
                if (relay.HasFlag(RelayRB.R20)) portThree = BitOperations.SetBit(portThree, 3, bitOn);
                if (relay.HasFlag(RelayRB.R21)) portThree = BitOperations.SetBit(portThree, 2, bitOn);
                if (relay.HasFlag(RelayRB.R22)) portThree = BitOperations.SetBit(portThree, 1, bitOn);
                if (relay.HasFlag(RelayRB.R23)) portThree = BitOperations.SetBit(portThree, 0, bitOn);

                pCA9698.SetPort(PCA9698.Port.Three, portThree);
            }

            if ((((uint)relay & 0xFF000000)) > 0)
            {
                if (relay.HasFlag(RelayRB.R24)) portFour = BitOperations.SetBit(portFour, 7, bitOn);
                if (relay.HasFlag(RelayRB.R25)) portFour = BitOperations.SetBit(portFour, 6, bitOn);
                if (relay.HasFlag(RelayRB.R26)) portFour = BitOperations.SetBit(portFour, 5, bitOn);
                if (relay.HasFlag(RelayRB.R27)) portFour = BitOperations.SetBit(portFour, 4, bitOn);
                if (relay.HasFlag(RelayRB.R28)) portFour = BitOperations.SetBit(portFour, 3, bitOn);
                if (relay.HasFlag(RelayRB.R29)) portFour = BitOperations.SetBit(portFour, 2, bitOn);
                if (relay.HasFlag(RelayRB.R30)) portFour = BitOperations.SetBit(portFour, 1, bitOn);
                if (relay.HasFlag(RelayRB.R31)) portFour = BitOperations.SetBit(portFour, 0, bitOn);

                pCA9698.SetPort(PCA9698.Port.Four, portFour);
            }
        }
    }
}
