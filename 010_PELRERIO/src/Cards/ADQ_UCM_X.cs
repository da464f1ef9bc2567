/*
 * Drives one ADQ UCM board over a shared I2C module. The board carries a PCA9698 port expander for
 * its pins, an LM75A for temperature and shutdown limits, an EEPROM holding a 32-bit stroke
 * counter and, on some boards, a DS28CM00 for a serial number. A PCA9546A muxer switches between
 * channel 1 (LM75A and the PCA9698 setup) and channel 2 (DS28CM00). The constructor fixes Version
 * and revision, picks addresses, adds the muxer to the I2C path and sets each PCA9698 port as
 * input or output. Public methods hold the module between Acquire and a Release in a finally
 * block, and wrap routed chip access in i2CPath.Enter and Leave.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants.GlobalStructs;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.DS28CM00;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Path;

namespace PELRERIO.Cards
{
    public class ADQ_UCM_X : I2CDevice
    {
        /// <summary>
        /// Selects the pin layout that the constructor programs into the PCA9698 and that the port
        /// methods check writes against. The Description texts are what
        /// EnumDescription.GetDescription puts into the NotImplementedException messages.
        /// </summary>
        public enum AdqUCMXBoardVersion
        {
            /**
                     * Board version with forty output pins
                     */
            [System.ComponentModel.Description("ADQ UCM 40")] FortyOutputs = 0x00,
            /**
                     * Board version with twentyfour output pins and sixteen input pins
                     */
            [System.ComponentModel.Description("ADQ UCM 24/16")] TwentyfourOutputsAndSixteenInputs = 0x01,

            /**
                     * Board version with forty input pins as test adapter
                     */
            [System.ComponentModel.Description("ADQ UCM TestAdapter")] FortyIOs = 0x02,

            /// <summary>
            /// Board with no PCA9698 layout: the constructor skips port setup for it and always
            /// creates the DS28CM00 object, and the port getters return their DoNothing defaults
            /// without touching the bus.
            /// </summary>
            [System.ComponentModel.Description("ADQ UCM 00")] SerialNumber = 0x03,

            /**
                 * Board version with sixteen output pins and twentyfour input pins
                 */
            [System.ComponentModel.Description("ADQ UCM 16/24 ISO")] SixteenOutputsAndTwentyFourInputs = 0x04
            
        };

        /// <summary>
        /// Set once in the constructor. Every port, reset and configuration method switches on it
        /// to decide which of the five PCA9698 ports it may touch.
        /// </summary>
        public AdqUCMXBoardVersion Version { get; private set; }

        /// <summary>
        /// Board revision given to the constructor, default 1. Together with Version it picks the
        /// LM75A address (0x4F or 0x48) and decides whether a DS28CM00 is created and whether
        /// GetUniqueSerialNumber is allowed.
        /// </summary>
        public uint MajorRevisionNumber { get; private set; }

        /// <summary>
        /// Built after the muxer has been appended to the path, so it receives the extended path.
        /// The stroke-counter methods call it without an i2CPath.Enter of their own.
        /// </summary>
        private Eeprom eeprom;
        /// <summary>
        /// Expander at address 0x60, built without a path. Each call to it in this class is
        /// therefore wrapped in i2CPath.Enter and Leave.
        /// </summary>
        private PCA9698 pCA9698;
        /// <summary>
        /// Created only when Version is SerialNumber or SixteenOutputsAndTwentyFourInputs, or when
        /// MajorRevisionNumber is 2 or higher; otherwise it stays null.
        /// </summary>
        private Circuits.Chips.DS28CM00.DS28CM00 dS28CM00;
        /// <summary>
        /// Muxer at the caller's i2CAddressMuxer address. Set(1) is used before LM75A access and
        /// Set(2) before DS28CM00 access.
        /// </summary>
        private Circuits.Chips.PCA9546A.PCA9546A pCA9546A;
        /// <summary>
        /// Temperature chip at 0x4F or 0x48, chosen from revision and Version in the constructor.
        /// </summary>
        private Circuits.Chips.LM75A.LM75A lM75A;


        //Counter 32 bits
        private const ushort E2P_ADDRESS_COUNTER_VALUE = 16321;
        /// <summary>
        /// Counter width in bytes, matching the 4-byte array BitConverter produces for a uint. The
        /// counter starts at EEPROM address 16321 and spans bytes 16321 to 16324.
        /// </summary>
        private const uint LEN_BYTES_COUNTER_VALUE = 4;
        /// <summary>
        /// Path to this board, shared with the Eeprom object. The constructor appends the muxer to
        /// it, so a path passed in by the caller is extended in place because I2CPath is a
        /// reference type.
        /// </summary>
        private PELRERIO.Cards.Path.I2CPath i2CPath;

        /// <summary>
        /// Needs a non-null i2CModule and a non-null data list, since the foreach over data throws
        /// NullReferenceException on null. A null i2CPath is replaced by a fresh path on the
        /// module. The constructor ends with the PCA9698 configured for Version and, where one
        /// exists, the DS28CM00 created. Chip access runs inside one Enter/Leave pair, but without
        /// i2CModule.Acquire.
        /// </summary>
        public ADQ_UCM_X(Interface_I2CModule i2CModule, PELRERIO.Cards.Path.I2CPath i2CPath, byte i2CAddressMuxer,
            AdqUCMXBoardVersion version, List<ItemHeader> data, uint majorRevisionNumber = 1)
        {
            // The check runs before anything else so that no path or chip object is built over a
            // missing module.
            if (i2CModule == null)
            {
                throw new ArgumentNullException("i2CModule");
            }

            this.i2CModule = i2CModule;

            this.MajorRevisionNumber = majorRevisionNumber;

            if (i2CPath == null)
            {
                // With no path given, the board is reached from the module root, and the muxer is
                // the first hop appended below.
                this.i2CPath = new PELRERIO.Cards.Path.I2CPath(i2CModule);
            }
            else
            {
                this.i2CPath = i2CPath;
            }

            // Use setter to check inst
            this.I2CPath = this.i2CPath;

            // The list is stored as given, not copied. The scan below takes only the first
            // FactorySignature item; if none is present, FactorySignature keeps its prior value.
            this.data = data;

            foreach (var j in this.data)
            {
                if (j.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((Constants.Structures.FactorySignature) j).Signature;
                    break;
                }
            }

            Version = version;

            // Created before the muxer is added to the path. It has no path of its own, which is
            // why its accesses are bracketed by i2CPath.Enter elsewhere.
            pCA9698 = new PCA9698(i2CModule, 0x60);

            // Appends the muxer hop to the path. This must come before the Eeprom is built, so the
            // EEPROM is reached through the muxer, and before Enter below routes the bus.
            this.i2CPath.InsertLast(i2CAddressMuxer, 1, 0);

            eeprom = new Eeprom(i2CModule, 0x50, this.i2CPath);


            // Example: revision 1 with FortyOutputs gives 0x4F. Revision 1 with
            // SixteenOutputsAndTwentyFourInputs gives 0x48, and any other revision, including 0 or
            // 2, also gives 0x48.
            byte lm75AddressByte;

            //If version is 1 and all pins are outputs - then diffrent address
            if (this.MajorRevisionNumber == 1 &&
                Version != AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs)
            {
                lm75AddressByte = 0x4F;
            }
            else
            {
                lm75AddressByte = 0x48;
            }

            lM75A = new LM75A(i2CModule, lm75AddressByte);


            // Routes the bus to this board before the muxer and expander are programmed. Every
            // exit from here, normal or the default throw, calls Leave.
            this.i2CPath.Enter();
            // Select the first channel to make the adapter work with at least one of the chips
            //and enable the device communication, otherwise it yields inconsistent results
            pCA9546A = new PCA9546A(i2CModule, i2CAddressMuxer);
            pCA9546A.Set(0x01);
            // Programs the five PCA9698 ports 0 to 4 in argument order. Output ports get Source
            // structure; input ports get DoNothing for structure. FortyOutputs makes all five
            // outputs, TwentyfourOutputsAndSixteenInputs makes ports 1 to 3 outputs, FortyIOs
            // makes all inputs, and SixteenOutputsAndTwentyFourInputs makes ports 3 and 4 outputs.
            switch (Version)
            {
                case AdqUCMXBoardVersion.FortyOutputs:
                    pCA9698.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);

                    pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);

                    break;
                case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                    // Ports 0 and 4 are inputs (16 pins) and ports 1, 2 and 3 outputs (24 pins),
                    // matching the split in the version name.
                    pCA9698.SetOutConfig(PCA9698.OutConfig.Input, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output, PCA9698.OutConfig.Input);

                    pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.DoNothing);
                    break;
                case AdqUCMXBoardVersion.FortyIOs:
                    pCA9698.SetOutConfig(PCA9698.OutConfig.Input, PCA9698.OutConfig.Input, PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Input, PCA9698.OutConfig.Input);

                    pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                    break;

                case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                    // Ports 0 to 2 are inputs (24 pins) and ports 3 and 4 outputs (16 pins), the
                    // reverse of TwentyfourOutputsAndSixteenInputs.
                    pCA9698.SetOutConfig(PCA9698.OutConfig.Input, PCA9698.OutConfig.Input, PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);

                    pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing,
                       PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);
                    break;
                // No expander layout for this board. Only the DS28CM00 setup below applies.
                case AdqUCMXBoardVersion.SerialNumber:
                    break;
                default:
                    // Leaves the path before throwing, because the matching Leave at the end of
                    // the constructor is never reached.
                    this.i2CPath.Leave();
                    throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                    
            }

            // Switches the muxer to channel 2 before the DS28CM00 object is built at 0x50. It
            // shares that address with the EEPROM and is told apart only by the muxer channel. The
            // muxer is left on channel 2 after construction.
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs ||
                MajorRevisionNumber >= 2)
            {
                pCA9546A.Set(2);
                dS28CM00 = new DS28CM00(i2CModule, 0x50);
            }
            this.i2CPath.Leave();
        }

        /// <summary>
        /// Drives the output ports low (0x00) for the current Version, leaving input ports
        /// unwritten. The module is released in finally even if a write throws.
        /// </summary>
        public void Reset()
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();

                switch (Version)
                {
                    // All five ports are outputs here, so one SetPorts call clears them together.
                    case AdqUCMXBoardVersion.FortyOutputs:
                        i2CPath.Enter();
                        pCA9698.SetPorts(0x00, 0x00, 0x00, 0x00, 0x00);
                        i2CPath.Leave();
                        break;
                    // Only output ports 1 to 3 are cleared; input ports 0 and 4 are not written.
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        i2CPath.Enter();
                        pCA9698.SetPort(PCA9698.Port.One, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Two, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                        i2CPath.Leave();
                        break;
                    case AdqUCMXBoardVersion.FortyIOs:
                        i2CPath.Enter();
                        pCA9698.SetPort(PCA9698.Port.Zero, 0x00);
                        pCA9698.SetPort(PCA9698.Port.One, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Two, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Four, 0x00);
                        i2CPath.Leave();
                        break;
                    // No expander is configured on this board, so there is nothing to clear.
                    case AdqUCMXBoardVersion.SerialNumber:
                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the signature straight from the EEPROM through the Eeprom object's own path. It
        /// does not use the FactorySignature found in the data list by the constructor.
        /// </summary>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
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
        /// Changes direction and output structure of one PCA9698 port, passing DoNothing for the
        /// other four positions of both five-port calls. Structure is written before direction for
        /// the chosen port. An input with any structure other than DoNothing is rejected before the
        /// bus is acquired.
        /// </summary>
        public void SetOutStructureConfig(PCA9698.Port port, PCA9698.OutStructureConfig outStructureConfig, PCA9698.OutConfig outConfig = PCA9698.OutConfig.Output)
        {
            // Example: outConfig Input with Source throws. Input with DoNothing is allowed, which
            // lets a port be switched to input without changing its structure.
            if(outConfig == PCA9698.OutConfig.Input && outStructureConfig != PCA9698.OutStructureConfig.DoNothing)
            {
                throw new Exception("The structure of inputs is not allowed to be changed !");
            }
            
            try
            {
                i2CModule.Acquire();

                switch (Version)
                {

                    // Every port 0 to 4 is accepted for this board. A Port value outside these
                    // five matches no branch, reaches the break and changes nothing.
                    case AdqUCMXBoardVersion.FortyOutputs:
                        if (port == PCA9698.Port.Zero)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.One)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Two)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig);
                            i2CPath.Leave();
                            return;
                        }
                        break;
                    // Only ports 1 to 3 may be reconfigured; any other port falls through to the
                    // NotSupportedException, and the finally still releases the module.
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        if (port == PCA9698.Port.One)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                            return;
                        }
                        if (port == PCA9698.Port.Two)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                            return;
                        }
                        if (port == PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                            return;
                        }
                        throw new NotSupportedException("This port is not an output port. Only the structure of output ports can be changed.");
                    // Like FortyOutputs, any of ports 0 to 4 may be changed, including turning an
                    // input into an output.
                    case AdqUCMXBoardVersion.FortyIOs:
                        if (port == PCA9698.Port.Zero)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.One)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Two)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig);
                            i2CPath.Leave();
                            return;
                        }
                        break;
                    // Only ports 3 and 4 may be reconfigured. Port 3 has no return and falls out
                    // of the if chain; port 3 is not equal to Four, so it then reaches the throw
                    // below after its writes.
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        if (port == PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig, PCA9698.OutStructureConfig.DoNothing);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig, PCA9698.OutConfig.DoNothing);
                            i2CPath.Leave();
                        }
                        if (port == PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, outStructureConfig);
                            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, outConfig);
                            i2CPath.Leave();
                            return;
                        }
                        throw new NotSupportedException("This port is not an output port. Only the structure of output ports can be changed.");
                    // SerialNumber boards have no case here and land in this default.
                    default:
                        throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        //Only necessary for testing purposes !
        public void GetOutStructureConfig(out PCA9698.OutStructureConfig osc0, out PCA9698.OutStructureConfig osc1, out PCA9698.OutStructureConfig osc2, out PCA9698.OutStructureConfig osc3, out PCA9698.OutStructureConfig osc4)
        {
            osc0 = PCA9698.OutStructureConfig.DoNothing;
            osc1 = PCA9698.OutStructureConfig.DoNothing;
            osc2 = PCA9698.OutStructureConfig.DoNothing;
            osc3 = PCA9698.OutStructureConfig.DoNothing;
            osc4 = PCA9698.OutStructureConfig.DoNothing;
            try
            {
                i2CModule.Acquire();

                switch (Version)
                {
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        i2CPath.Enter();
                        pCA9698.GetOutStructureConfig(out osc0, out osc1, out osc2, out osc3, out osc4);
                        i2CPath.Leave();
                        return;
                    case AdqUCMXBoardVersion.SerialNumber:
                        return;
                    default:
                        throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                }
                
            }
            finally
            {
                i2CModule.Release();
            }
        }

        //Only necessary for testing purposes !
        public void GetOutConfig(out PCA9698.OutConfig oc0, out PCA9698.OutConfig oc1, out PCA9698.OutConfig oc2, out PCA9698.OutConfig oc3, out PCA9698.OutConfig oc4)
        {
            oc0 = PCA9698.OutConfig.DoNothing;
            oc1 = PCA9698.OutConfig.DoNothing;
            oc2 = PCA9698.OutConfig.DoNothing;
            oc3 = PCA9698.OutConfig.DoNothing;
            oc4 = PCA9698.OutConfig.DoNothing;
            try
            {
                i2CModule.Acquire();
                switch (Version)
                {
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        i2CPath.Enter();
                        pCA9698.GetOutConfig(out oc0, out oc1, out oc2, out oc3, out oc4);
                        i2CPath.Leave();
                        return;
                    case AdqUCMXBoardVersion.SerialNumber:
                        return;
                    default:
                        throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Writes one byte to one PCA9698 port, but only if that port is an output for Version.
        /// Example: on TwentyfourOutputsAndSixteenInputs, Port.Two is written while Port.Zero
        /// throws NotSupportedException, and the message names the port. SerialNumber boards reach
        /// the default and get NotImplementedException.
        /// </summary>
        public void SetPort(PCA9698.Port port, byte portValue)
        {
            try
            {
                i2CModule.Acquire();

                switch (Version)
                {

                    // On FortyIOs the ports are configured as inputs in the constructor, yet
                    // writes are still passed through for any port, since SetOutStructureConfig
                    // can turn them into outputs.
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                        i2CPath.Enter();
                        pCA9698.SetPort(port, portValue);
                        i2CPath.Leave();
                        return;
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        if (port == PCA9698.Port.One || port == PCA9698.Port.Two || port == PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetPort(port, portValue);
                            i2CPath.Leave();
                            return;
                        }
                        throw new NotSupportedException(string.Format("The port {0} is an input port. Only output ports can be set.", EnumDescription.GetDescription(port)));
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        if (port == PCA9698.Port.Three || port == PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetPort(port, portValue);
                            i2CPath.Leave();
                            return;
                        }
                        throw new NotSupportedException(string.Format("The port {0} is an input port. Only output ports can be set.", EnumDescription.GetDescription(port)));
                    default:
                        throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Reads all five port bytes whatever the Version, so input ports and output latches both
        /// come back. There is no version check, unlike the setters.
        /// </summary>
        public void GetPorts(out byte portZero, out byte portOne, out byte portTwo, out byte portThree, out byte portFour)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9698.GetPorts(out portZero, out portOne, out portTwo, out portThree, out portFour);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Writes only the ports that are outputs for Version and silently ignores the other
        /// arguments. Example: on SixteenOutputsAndTwentyFourInputs, SetPorts(0xFF, 0xFF, 0xFF,
        /// 0x0F, 0xF0) writes 0x0F to port 3 and 0xF0 to port 4 only. Ports are written one at a
        /// time in ascending order.
        /// </summary>
        public void SetPorts(byte portZero, byte portOne, byte portTwo, byte portThree, byte portFour)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();

                switch (Version)
                {
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                        pCA9698.SetPort(PCA9698.Port.Zero, portZero);
                        pCA9698.SetPort(PCA9698.Port.One, portOne);
                        pCA9698.SetPort(PCA9698.Port.Two, portTwo);
                        pCA9698.SetPort(PCA9698.Port.Three, portThree);
                        pCA9698.SetPort(PCA9698.Port.Four, portFour);
                        break;

                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        pCA9698.SetPort(PCA9698.Port.One, portOne);
                        pCA9698.SetPort(PCA9698.Port.Two, portTwo);
                        pCA9698.SetPort(PCA9698.Port.Three, portThree);
                        break;

                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        pCA9698.SetPort(PCA9698.Port.Three, portThree);
                        pCA9698.SetPort(PCA9698.Port.Four, portFour);
                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + EnumDescription.GetDescription(Version));
                }
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads raw EEPROM bytes while holding the module. There is no i2CPath.Enter here, because
        /// the Eeprom object was built with the path.
        /// </summary>
        private void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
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

        /// <summary>
        /// Writes raw EEPROM bytes while holding the module, the counterpart of ReadEeprom. Routing
        /// is left to the Eeprom object.
        /// </summary>
        private void WriteEeprom(ushort address, byte[] values)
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

        /// <summary>
        /// Overwrites the stored counter with value as four bytes at address 16321. BitConverter
        /// uses host byte order, so on a little-endian host 300 is stored as 2C 01 00 00.
        /// </summary>
        public void SetStrokeCounter(uint value)
        {
            try
            {
                i2CModule.Acquire();
                byte[] values = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

       /// <summary>
       /// Decodes the four stored bytes back with BitConverter in host order, so the counter is
       /// read correctly only on hosts with the same byte order as the writer. The value is set to
       /// 0 first so the out parameter is assigned even if the read throws.
       /// </summary>
       public void GetStrokeCounter(out uint value)
        {
            value = 0;

            try
            {
                i2CModule.Acquire();
                byte[] values;

                eeprom.Read(E2P_ADDRESS_COUNTER_VALUE, LEN_BYTES_COUNTER_VALUE, out values);

                value = BitConverter.ToUInt32(values, 0);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Does the read, check, add and write inside one Acquire/Release bracket and returns the
        /// new value. Example: a stored 41 becomes 42.
        /// </summary>
        public void IncrementStrokeCounter(out uint value)
        {
            try
            {
                i2CModule.Acquire();
                byte[] values;

                eeprom.Read(E2P_ADDRESS_COUNTER_VALUE, LEN_BYTES_COUNTER_VALUE, out values);

                value = BitConverter.ToUInt32(values, 0);

                // Stops the counter wrapping: at 4294967295 the method throws and leaves the
                // stored bytes unchanged, instead of writing 0.
                if (value == UInt32.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("counter value");
                }

                value++;

                values = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Mirror of IncrementStrokeCounter: reads, decrements and writes back under one
        /// Acquire/Release bracket and returns the new value. A stored 42 becomes 41.
        /// </summary>
        public void DecrementStrokeCounter(out uint value)
        {
            try
            {
                i2CModule.Acquire();
                byte[] values;

                eeprom.Read(E2P_ADDRESS_COUNTER_VALUE, LEN_BYTES_COUNTER_VALUE, out values);

                value = BitConverter.ToUInt32(values, 0);

                // At 0 the method throws rather than let the uint wrap to 4294967295. The stored
                // value stays 0.
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("counter value");
                }

                value--;

                values = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Writes four zero bytes to the counter address. A later Decrement then throws until the
        /// counter is incremented or set again.
        /// </summary>
        public void ResetStrokeCounter()
        {
            try
            {
                i2CModule.Acquire();
                byte[] values = BitConverter.GetBytes((UInt32)0);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the serial number through the DS28CM00 after selecting muxer channel 2. The muxer
        /// stays on channel 2 afterwards; the temperature methods set channel 1 again themselves.
        /// </summary>
        public void GetUniqueSerialNumber(out ulong serialNumber)
        {

            try
            {

                // Rejects revision-1 boards that are neither SerialNumber nor
                // SixteenOutputsAndTwentyFourInputs. The check runs before Acquire, yet the
                // finally still calls Release.
                if ((Version != AdqUCMXBoardVersion.SerialNumber && Version != AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs &&
                    MajorRevisionNumber == 1))
                {
                    throw new NotSupportedException("This board has no hardcoded serial number !");
                }

                i2CModule.Acquire();

                i2CPath.Enter();
                pCA9546A.Set(2);

                dS28CM00.GetSerialNumber(out serialNumber);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Re-selects channel 1 on every call, so the LM75A is reached no matter which channel an
        /// earlier call such as GetUniqueSerialNumber left active.
        /// </summary>
        public void GetTemperature(out double temperature)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.GetTemperature(out temperature);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Same routing as GetTemperature: module, path, muxer channel 1, then the LM75A read.
        /// </summary>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.GetHysteresisTemperature(out hysteresisTemperature);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the shutdown threshold from the LM75A over muxer channel 1, using the same
        /// Acquire, Enter and Set(1) order as the other LM75A calls.
        /// </summary>
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.GetOverTemperatureShutdown(out overTemperatureShutdown);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the shutdown output polarity from the LM75A after selecting channel 1.
        /// </summary>
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.GetPolarityOverTemperatureShutdown(out polarity);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes the shutdown output polarity to the LM75A after selecting channel 1.
        /// </summary>
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.SetPolarityOverTemperatureShutdown(polarity);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// The out value is whatever LM75A.SetHysteresisTemperature reports back. Callers should
        /// read realHysteresisTemperature rather than assume the desired value was stored.
        /// </summary>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

        }

        /// <summary>
        /// Like SetHysteresisTemperature, returns through realOverTemperatureShutdown the value the
        /// LM75A object reports. That can be compared with the desired threshold.
        /// </summary>
        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                pCA9546A.Set(1);

                lM75A.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
    }
}
