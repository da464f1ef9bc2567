/*
 * Drives a relay board whose 32 relays sit on ports 0, 1, 3 and 4 of a PCA9698 expander, with an
 * EEPROM reached through the same I2C path. The constructor sets up the path and the expander and
 * configures the relay ports as outputs. Relay calls acquire the shared I2C module, enter the
 * path, talk to the expander, then leave the path and release the module. SetRelays reads every
 * port, edits the chosen relay bits in those copies and writes back only the ports that hold a
 * chosen relay; GetRelays maps the port bits back to relays. The board version limits which relay
 * bits a caller may use.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.Cards.Constants.Structures;

using PELRERIO.Cards.Path;

namespace PELRERIO.Cards {

    /// <summary>
    /// Keeps the board variant, the expander, the EEPROM and the path that reaches both; i2CModule,
    /// data, I2CPath and FactorySignature are not declared here and come from I2CDevice.
    /// </summary>
    public class ADQ_31_RB_X : I2CDevice {

        #region -> Enums <-

        /*!
         * \brief Enumerates Rb board versions.
         */
        public enum Adq31RBXBoardVersion {
            /// <summary>
            /// The Description texts are what GetDescription puts into the constructor's error
            /// message for an unknown value.
            /// </summary>
            [Description("ADQ 31 RB 32")] RelayAmountThirtyTwo = 0,
            [Description("ADQ 31 RB 16/8")] RelayAmountSixteenAndEight = 1,
            [Description("ADQ SCU RB 16/8")] RelayAmountSixteenAndEightForSCU = 2,
            /// <summary>
            /// This variant passes CheckRelayWithVersion for any mask, but SetRelays with All
            /// throws NotSupportedException for it, so Reset fails on this variant.
            /// </summary>
            [Description("ADQ 31 RB MIX")] RelayAmountUnknown = 3
        };

        /// <summary>
        /// One bit per relay, from R00 at bit 0 to R31 at bit 31, so relay sets are combined with |
        /// and tested with HasFlag. None is 0 and All has every bit set.
        /// </summary>
        public enum RelayRB : uint {
            /*!
             * \brief No relay.
             */
            [Description("None")] None = 0,

            [Description("R00")] R00 = 1u << 0,
            /*!
             * \brief Relay 1
             */
            [Description("R01")] R01 = 1u << 1,
            [Description("R02")] R02 = 1u << 2,
            [Description("R03")] R03 = 1u << 3,
            [Description("R04")] R04 = 1u << 4,
            [Description("R05")] R05 = 1u << 5,
            [Description("R06")] R06 = 1u << 6,
            [Description("R07")] R07 = 1u << 7,
            [Description("R08")] R08 = 1u << 8,
            [Description("R09")] R09 = 1u << 9,
            [Description("R10")] R10 = 1u << 10,
            [Description("R11")] R11 = 1u << 11,
            [Description("R12")] R12 = 1u << 12,
            [Description("R13")] R13 = 1u << 13,
            [Description("R14")] R14 = 1u << 14,
            [Description("R15")] R15 = 1u << 15,
            [Description("R16")] R16 = 1u << 16,
            [Description("R17")] R17 = 1u << 17,
            [Description("R18")] R18 = 1u << 18,
            [Description("R19")] R19 = 1u << 19,
            [Description("R20")] R20 = 1u << 20,
            [Description("R21")] R21 = 1u << 21,
            [Description("R22")] R22 = 1u << 22,
            [Description("R23")] R23 = 1u << 23,
            [Description("R24")] R24 = 1u << 24,
            [Description("R25")] R25 = 1u << 25,
            [Description("R26")] R26 = 1u << 26,
            [Description("R27")] R27 = 1u << 27,
            [Description("R28")] R28 = 1u << 28,
            [Description("R29")] R29 = 1u << 29,
            [Description("R30")] R30 = 1u << 30,
            /// <summary>
            /// The uint base type is what lets 1u &lt;&lt; 31 be a member value; an int-based enum
            /// could not hold it.
            /// </summary>
            [Description("R31")] R31 = 1u << 31,

            /*!
             * \brief All relays.
             */
            [Description("All")] All = (1u << 0)
                                        | (1u << 1)
                                        | (1u << 2)
                                        | (1u << 3)
                                        | (1u << 4)
                                        | (1u << 5)
                                        | (1u << 6)
                                        | (1u << 7)
                                        | (1u << 8)
                                        | (1u << 9)
                                        | (1u << 10)
                                        | (1u << 11)
                                        | (1u << 12)
                                        | (1u << 13)
                                        | (1u << 14)
                                        | (1u << 15)
                                        | (1u << 16)
                                        | (1u << 17)
                                        | (1u << 18)
                                        | (1u << 19)
                                        | (1u << 20)
                                        | (1u << 21)
                                        | (1u << 22)
                                        | (1u << 23)
                                        | (1u << 24)
                                        | (1u << 25)
                                        | (1u << 26)
                                        | (1u << 27)
                                        | (1u << 28)
                                        | (1u << 29)
                                        | (1u << 30)
                                        | (1u << 31)
        };
        #endregion


        #region  -> Properties <-

        /*!
         * \brief Relay board version
         */
        public Adq31RBXBoardVersion Version { get; private set; }
        #endregion


        #region // Field
        /// <summary>
        /// EEPROM at address 0x50, reached through i2CPath.
        /// </summary>
        Components.Eeprom eeprom;
        /// <summary>
        /// Expander driving the relay ports; every call to it happens between i2CPath.Enter and
        /// Leave.
        /// </summary>
        PCA9698 pCA9698;
        /// <summary>
        /// Path that includes the muxer hop added in the constructor; when no path is passed in, it
        /// starts as a plain path on the module.
        /// </summary>
        I2CPath i2CPath;
        #endregion


        /// <summary>
        /// Throws if i2CModule is null. data must not be null, because the signature loop iterates
        /// it. A null i2CPath means the board is reached without a multiplexer.
        /// </summary>
        public ADQ_31_RB_X(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, Adq31RBXBoardVersion version, List<ItemHeader> data) {
            DebugManager.Debug.InfoWriteLine("RB constructor.", "Function call");
            if (i2CModule == null) {
                throw new ArgumentNullException("i2CModule");
            }

            this.i2CModule = i2CModule;
            if (i2CPath == null) {
                // Using I2C-Path without I2C-Multiplexer
                this.i2CPath = new I2CPath(i2CModule);
            } else {
                this.i2CPath = i2CPath;
            }
            this.I2CPath = i2CPath;
            this.data = data;
            // The first FactorySignature item wins because of the break; if there is none,
            // FactorySignature keeps its default. The cast throws if an item of that type is not a
            // FactorySignature object.
            foreach (ItemHeader h in this.data) {
                if (h.Header.type == ItemHeader.ItemType.FactorySignature) {
                    FactorySignature = ((FactorySignature) h).Signature;
                    break;
                }
            }
            Version = version;
            // The expander is built on the module, not on the path, so its traffic depends on
            // i2CPath having been entered first.
            pCA9698 = new PCA9698(i2CModule, 96);

            // Appends the muxer hop to the path that the EEPROM and every later Enter call use.
            this.i2CPath.InsertLast(i2CAddressMuxer, 1, 0);
            eeprom = new PELRERIO.Cards.Components.Eeprom(i2CModule, 0x50, this.i2CPath);


            #region -> Set port ranges <-
            // Only validates the version: each known value passes, and any other number throws
            // NotImplementedException before the expander is touched.
            switch (Version) {
                case Adq31RBXBoardVersion.RelayAmountThirtyTwo:
                    break;
                case Adq31RBXBoardVersion.RelayAmountSixteenAndEight:
                    break;
                case Adq31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                    break;
                case Adq31RBXBoardVersion.RelayAmountUnknown:
                    break;
                default:
                    throw new NotImplementedException("Unknown version: " + Version.GetDescription());
            }
            #endregion

            // Ports 0, 1, 3 and 4, which carry the relays, become outputs; port 2 is left as it
            // is.
            this.i2CPath.Enter();
            pCA9698.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.DoNothing,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);
            this.i2CPath.Leave();

            DebugManager.Debug.InfoWriteLine("RB constructor.", "Function exit");
        }

        #region  // Functions
        /*!
         * \brief Reset relay board.
         *
         * Sets all relays immediately to off.
         */
        public void Reset() {
            // Goes through the All path of SetRelays, so on 16/8 boards only the 24 fitted relays
            // are switched, and on RelayAmountUnknown this throws.
            SetRelays(RelayRB.All, GlobalEnums.Mode.Off);
        }

        /*!
         * \brief Set relays.
         *
         * Sets relays immediately on or off without removing relays form other modes.
         *
         * \param relay Relays to set.
         * \param mode Switch relay immediately on or off without removing relays from other modes
         * \see SetRelayMode
         */
        public void SetRelays(RelayRB relay, GlobalEnums.Mode mode) {
            try {
                // Released in the finally below, even when the version check throws.
                i2CModule.Acquire();

                // Only the exact All value is trimmed; any other mask that contains unsupported
                // relays reaches CheckRelayWithVersion and throws.
                if (relay == RelayRB.All) {
                    switch (Version) {
                        case Adq31RBXBoardVersion.RelayAmountSixteenAndEight:
                        case Adq31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                            // Remove not supported relays
                            const uint relaysInvalid = 0xAAAA0000;
                            // 0xAAAA0000 covers R17, R19 and so on up to R31, so All becomes
                            // 0x5555FFFF: R00 to R15 plus the even relays R16 to R30, 24 relays in
                            // all.
                            relay = (RelayRB)((uint)relay & ~relaysInvalid);
                            break;
                        case Adq31RBXBoardVersion.RelayAmountThirtyTwo:
                            break;
                        // Reached for RelayAmountUnknown when All is requested.
                        default:
                            throw new NotSupportedException("The board version is not supported.");
                    }
                }
                // Runs before the path is entered, so a rejected mask causes no expander traffic.
                CheckRelayWithVersion(relay);
                i2CPath.Enter();

                // Reads the current port states so that On and Off change only the chosen bits;
                // port 2 is read but never changed or written.
                pCA9698.GetPorts(out byte pa_0, out byte pa_1, out byte pa_2, out byte pa_3, out byte pa_4);

                switch (mode) {
                    case GlobalEnums.Mode.On:
                        // On sets the chosen bits and keeps the others; for example, R03 with pa_0
                        // = 0x00 writes 0x10 to port 0.
                        WriteRelayToByte(relay, ref pa_0, ref pa_1, ref pa_3, ref pa_4, true);
                        break;
                    case GlobalEnums.Mode.Off:
                        // Off clears the chosen bits; for example, R03 with pa_0 = 0xFF writes
                        // 0xEF to port 0.
                        WriteRelayToByte(relay, ref pa_0, ref pa_1, ref pa_3, ref pa_4, false);
                        break;
                    case GlobalEnums.Mode.OnExclusiv:
                        // The local copies start from zero, so each port written back holds only
                        // the selected relays' bits. WriteRelayToByte writes only the ports that
                        // contain a selected relay, so all four relay ports are written afterwards.
                        pa_0 = 0;
                        pa_1 = 0;
                        pa_3 = 0;
                        pa_4 = 0;
                        WriteRelayToByte(relay, ref pa_0, ref pa_1, ref pa_3, ref pa_4, true);
                        pCA9698.SetPort(PCA9698.Port.Zero, pa_0);
                        pCA9698.SetPort(PCA9698.Port.One, pa_1);
                        pCA9698.SetPort(PCA9698.Port.Three, pa_3);
                        pCA9698.SetPort(PCA9698.Port.Four, pa_4);
                        break;
                    default:
                        // Any other mode reads the ports and writes nothing.
                        break;
                }

                i2CPath.Leave();
            } finally {
                i2CModule.Release();
            }
        }

        /*!
         * \brief Get relays.
         * \param relay Relays that are currently set.
         */
        public void GetRelays(out RelayRB relay) {
            try {
                i2CModule.Acquire();

                i2CPath.Enter();
                // Port 2 is read and discarded, because it carries no relay.
                pCA9698.GetPorts(out byte portZero, out byte portOne, out _, out byte portThree, out byte portFour);
                // Decodes the four port bytes into one RelayRB mask, the reverse of
                // WriteRelayToByte's layout.
                ByteToRelay(portZero, portOne, portThree, portFour, out relay);

                i2CPath.Leave();
            } finally {
                i2CModule.Release();
            }
        }

        public void ReadEeprom(UInt16 address, uint bytesToRead, out byte[] values) {
            try {
                // Holds the module for the single EEPROM read; address and length are passed to
                // the Eeprom component unchanged.
                i2CModule.Acquire();

                eeprom.Read(address, bytesToRead, out values);
            } finally {
                i2CModule.Release();
            }
        }

        public void WriteEeprom(UInt16 address, byte[] values) {
            try {
                // Holds the module for the single EEPROM write; the byte array is passed to the
                // Eeprom component unchanged.
                i2CModule.Acquire();

                eeprom.Write(address, values);
            } finally {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the signature from the EEPROM under the module lock, separately from the
        /// FactorySignature value taken from data in the constructor.
        /// </summary>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out GlobalStructs.FactorySignature factorySignature) {
            try {
                i2CModule.Acquire();

                eeprom.ReadFactorySignature(out factorySignature);
            } finally {
                i2CModule.Release();
            }
        }

        /*!
         * \brief Check relay and relay board version.
         *
         * \param relay Relay to be set.
         */
        private void CheckRelayWithVersion(RelayRB relay) {
            // Rejects rather than trims. On 16/8 boards any bit from R17, R19 and so on up to R31
            // throws ArgumentException: R16|R17 = 0x30000 has bit 17 set and fails, while R16|R18
            // passes.
            switch (Version) {
            case Adq31RBXBoardVersion.RelayAmountSixteenAndEight:
            case Adq31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                const uint relaysInvalid = 0xAAAA0000;
                if (((uint)relay & relaysInvalid) != 0) {
                    throw new ArgumentException("This relay board does not support all of the input relays.");
                }
                break;
            case Adq31RBXBoardVersion.RelayAmountThirtyTwo:
                break;
            // Any mask is accepted for this variant.
            case Adq31RBXBoardVersion.RelayAmountUnknown:
                break;
            // Reached only for numeric values outside the enum.
            default:
                throw new NotSupportedException("The board version is not supported.");
            }
        }

        /*!
         * \brief Extract all relays that are set in given parameters.
         *
         * \param portZero Relay port 0.
         * \param portOne Relay port 1.
         * \param portThree Relay port 3.
         * \param portFour Relay port 4.
         * \param relay
         */
        private void ByteToRelay(byte portZero, byte portOne, byte portThree, byte portFour, out RelayRB relay) {
            // Starts from None and adds one relay per set bit. Within each port the highest bit is
            // the lowest relay, so relay n maps to bit 7 − (n mod 8) of its port; portZero = 0x81
            // gives R00|R07.
            relay = RelayRB.None;

            if (BitOperations.GetBit(portZero, 7)) {
                relay |= RelayRB.R00;
            }
            if (BitOperations.GetBit(portZero, 6)) {
                relay |= RelayRB.R01;
            }
            if (BitOperations.GetBit(portZero, 5)) {
                relay |= RelayRB.R02;
            }
            if (BitOperations.GetBit(portZero, 4)) {
                relay |= RelayRB.R03;
            }
            if (BitOperations.GetBit(portZero, 3)) {
                relay |= RelayRB.R04;
            }
            if (BitOperations.GetBit(portZero, 2)) {
                relay |= RelayRB.R05;
            }
            if (BitOperations.GetBit(portZero, 1)) {
                relay |= RelayRB.R06;
            }
            if (BitOperations.GetBit(portZero, 0)) {
                relay |= RelayRB.R07;
            }
            // Port 1 holds R08 to R15.
            if (BitOperations.GetBit(portOne, 7)) {
                relay |= RelayRB.R08;
            }
            if (BitOperations.GetBit(portOne, 6)) {
                relay |= RelayRB.R09;
            }
            if (BitOperations.GetBit(portOne, 5)) {
                relay |= RelayRB.R10;
            }
            if (BitOperations.GetBit(portOne, 4)) {
                relay |= RelayRB.R11;
            }
            if (BitOperations.GetBit(portOne, 3)) {
                relay |= RelayRB.R12;
            }
            if (BitOperations.GetBit(portOne, 2)) {
                relay |= RelayRB.R13;
            }
            if (BitOperations.GetBit(portOne, 1)) {
                relay |= RelayRB.R14;
            }
            if (BitOperations.GetBit(portOne, 0)) {
                relay |= RelayRB.R15;
            }
            // Port 3 holds R16 to R23; port 2 is skipped. For example, portThree = 0x40 gives R17.
            if (BitOperations.GetBit(portThree, 7)) {
                relay |= RelayRB.R16;
            }
            if (BitOperations.GetBit(portThree, 6)) {
                relay |= RelayRB.R17;
            }
            if (BitOperations.GetBit(portThree, 5)) {
                relay |= RelayRB.R18;
            }
            if (BitOperations.GetBit(portThree, 4)) {
                relay |= RelayRB.R19;
            }
            if (BitOperations.GetBit(portThree, 3)) {
                relay |= RelayRB.R20;
            }
            if (BitOperations.GetBit(portThree, 2)) {
                relay |= RelayRB.R21;
            }
            if (BitOperations.GetBit(portThree, 1)) {
                relay |= RelayRB.R22;
            }
            if (BitOperations.GetBit(portThree, 0)) {
                relay |= RelayRB.R23;
            }
            // Port 4 holds R24 to R31, ending with R31 at bit 0.
            if (BitOperations.GetBit(portFour, 7)) {
                relay |= RelayRB.R24;
            }
            if (BitOperations.GetBit(portFour, 6)) {
                relay |= RelayRB.R25;
            }
            if (BitOperations.GetBit(portFour, 5)) {
                relay |= RelayRB.R26;
            }
            if (BitOperations.GetBit(portFour, 4)) {
                relay |= RelayRB.R27;
            }
            if (BitOperations.GetBit(portFour, 3)) {
                relay |= RelayRB.R28;
            }
            if (BitOperations.GetBit(portFour, 2)) {
                relay |= RelayRB.R29;
            }
            if (BitOperations.GetBit(portFour, 1)) {
                relay |= RelayRB.R30;
            }
            if (BitOperations.GetBit(portFour, 0)) {
                relay |= RelayRB.R31;
            }

        }

        /*!
         * \brief Set bits for given relay in bytes.
         *
         * \param relay Relay to set where relays that are not visible are ignored.
         * \param portZero to portFour Bytes for the individual ports.
         * \param bitOn Set to true to turn relays on.
         */
        private void WriteRelayToByte(RelayRB relay, ref byte portZero, ref byte portOne, ref byte portThree, ref byte portFour, bool bitOn) {
            //
            // Port_0
            //
            if (((uint)relay & 0xFF) > 0) {
                // Each block runs only when the mask has a bit in that port's byte (0xFF for port
                // 0), so ports with no chosen relay are not written. The bit order matches
                // ByteToRelay: R00 is bit 7 and R07 is bit 0.
                if (relay.HasFlag(RelayRB.R00)) {
                    portZero = BitOperations.SetBit(portZero, 7, bitOn);
                }
                if (relay.HasFlag(RelayRB.R01)) {
                    portZero = BitOperations.SetBit(portZero, 6, bitOn);
                }
                if (relay.HasFlag(RelayRB.R02)) {
                    portZero = BitOperations.SetBit(portZero, 5, bitOn);
                }
                if (relay.HasFlag(RelayRB.R03)) {
                    portZero = BitOperations.SetBit(portZero, 4, bitOn);
                }
                if (relay.HasFlag(RelayRB.R04)) {
                    portZero = BitOperations.SetBit(portZero, 3, bitOn);
                }
                if (relay.HasFlag(RelayRB.R05)) {
                    portZero = BitOperations.SetBit(portZero, 2, bitOn);
                }
                if (relay.HasFlag(RelayRB.R06)) {
                    portZero = BitOperations.SetBit(portZero, 1, bitOn);
                }
                if (relay.HasFlag(RelayRB.R07)) {
                    portZero = BitOperations.SetBit(portZero, 0, bitOn);
                }

                // Because portZero is passed by ref, the caller's copy ends up equal to what was
                // written.
                pCA9698.SetPort(PCA9698.Port.Zero, portZero);
            }

            //
            // Port_1
            //
            if (((uint)relay & 0xFF00) > 0) {
                // Mask bits 8 to 15 go to port 1; for example, R09 sets or clears bit 6.
                if (relay.HasFlag(RelayRB.R08)) {
                    portOne = BitOperations.SetBit(portOne, 7, bitOn);
                }
                if (relay.HasFlag(RelayRB.R09)) {
                    portOne = BitOperations.SetBit(portOne, 6, bitOn);
                }
                if (relay.HasFlag(RelayRB.R10)) {
                    portOne = BitOperations.SetBit(portOne, 5, bitOn);
                }
                if (relay.HasFlag(RelayRB.R11)) {
                    portOne = BitOperations.SetBit(portOne, 4, bitOn);
                }
                if (relay.HasFlag(RelayRB.R12)) {
                    portOne = BitOperations.SetBit(portOne, 3, bitOn);
                }
                if (relay.HasFlag(RelayRB.R13)) {
                    portOne = BitOperations.SetBit(portOne, 2, bitOn);
                }
                if (relay.HasFlag(RelayRB.R14)) {
                    portOne = BitOperations.SetBit(portOne, 1, bitOn);
                }
                if (relay.HasFlag(RelayRB.R15)) {
                    portOne = BitOperations.SetBit(portOne, 0, bitOn);
                }

                // Written only once, after every relay of this port has been applied.
                pCA9698.SetPort(PCA9698.Port.One, portOne);
            }
            //
            // Port_3
            //
            if (((uint)relay & 0xFF0000) > 0) {
                // Mask bits 16 to 23 go to port 3, not port 2; for example, R17 sets or clears bit
                // 6 of port 3.
                if (relay.HasFlag(RelayRB.R16)) {
                    portThree = BitOperations.SetBit(portThree, 7, bitOn);
                }
                if (relay.HasFlag(RelayRB.R17)) {
                    portThree = BitOperations.SetBit(portThree, 6, bitOn);
                }
                if (relay.HasFlag(RelayRB.R18)) {
                    portThree = BitOperations.SetBit(portThree, 5, bitOn);
                }
                if (relay.HasFlag(RelayRB.R19)) {
                    portThree = BitOperations.SetBit(portThree, 4, bitOn);
                }
                if (relay.HasFlag(RelayRB.R20)) {
                    portThree = BitOperations.SetBit(portThree, 3, bitOn);
                }
                if (relay.HasFlag(RelayRB.R21)) {
                    portThree = BitOperations.SetBit(portThree, 2, bitOn);
                }
                if (relay.HasFlag(RelayRB.R22)) {
                    portThree = BitOperations.SetBit(portThree, 1, bitOn);
                }
                if (relay.HasFlag(RelayRB.R23)) {
                    portThree = BitOperations.SetBit(portThree, 0, bitOn);
                }

                // Port 3 is written once, after all of R16 to R23 have been applied.
                pCA9698.SetPort(PCA9698.Port.Three, portThree);
            }
            //
            // Port_4
            //
            if (((uint)relay & 0xFF000000) > 0) {
                // Mask bits 24 to 31 go to port 4; for example, R31 sets or clears bit 0.
                if (relay.HasFlag(RelayRB.R24)) {
                    portFour = BitOperations.SetBit(portFour, 7, bitOn);
                }
                if (relay.HasFlag(RelayRB.R25)) {
                    portFour = BitOperations.SetBit(portFour, 6, bitOn);
                }
                if (relay.HasFlag(RelayRB.R26)) {
                    portFour = BitOperations.SetBit(portFour, 5, bitOn);
                }
                if (relay.HasFlag(RelayRB.R27)) {
                    portFour = BitOperations.SetBit(portFour, 4, bitOn);
                }
                if (relay.HasFlag(RelayRB.R28)) {
                    portFour = BitOperations.SetBit(portFour, 3, bitOn);
                }
                if (relay.HasFlag(RelayRB.R29)) {
                    portFour = BitOperations.SetBit(portFour, 2, bitOn);
                }
                if (relay.HasFlag(RelayRB.R30)) {
                    portFour = BitOperations.SetBit(portFour, 1, bitOn);
                }
                if (relay.HasFlag(RelayRB.R31)) {
                    portFour = BitOperations.SetBit(portFour, 0, bitOn);
                }

                // The last write; port 2 is never written by this method.
                pCA9698.SetPort(PCA9698.Port.Four, portFour);
            }

        }
        #endregion
    }
}
