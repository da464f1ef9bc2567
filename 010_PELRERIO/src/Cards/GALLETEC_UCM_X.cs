/*
 * Drives one of six board variants over an I2C module. It uses a PCA9698 port expander for the I/O
 * ports, an Eeprom for a four-byte stroke counter and stored item data, DS28CM00 chips behind a
 * PCA9546A multiplexer for hard-coded serial numbers, and an LM75A for temperature. The
 * constructor fixes the variant, appends the multiplexer address to the I2C path, picks the sensor
 * address from the factory revision and sets the port directions once. Every later method first
 * checks the variant, then holds the module between i2CModule.Acquire and a finally Release, and
 * brackets chip calls with i2CPath.Enter and Leave. The data list given at construction is shared:
 * GetAndCheckURNSerialNumbers reads stored serial numbers from it, and SetURNSerialNumbers edits
 * it in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELRERIO.Cards.Constants;
using static PELRERIO.Cards.Constants.GlobalStructs;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Circuits.Chips.DS28CM00;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Utilities;
using static PELRERIO.Utilities.DebugManager;

using static PELRERIO.Cards.Constants.Structures.ADQ_UCM_00_A;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Board driver built on I2CDevice, using the inherited i2CModule, data, I2CPath and
    /// FactorySignature members. Version decides which ports exist and which operations throw
    /// NotSupportedException.
    /// </summary>
    public class ADQ_UCM_X : I2CDevice
    {
        #region Public emumerations

        /// <summary>
        /// Board variants. The Description texts are what GetDescription puts into the "Unknown
        /// version" messages. The I/O variants differ in which of the five PCA9698 ports the
        /// constructor makes outputs: FortyOutputs all five, TwentyfourOutputsAndSixteenInputs
        /// ports One to Three, SixteenOutputsAndTwentyFourInputs ports Three and Four, and FortyIOs
        /// none.
        /// </summary>
        public enum AdqUCMXBoardVersion
        {
            [Description("GALLETEC UCM 40")] FortyOutputs,
            [Description("GALLETEC UCM 24/16")] TwentyfourOutputsAndSixteenInputs,
            [Description("GALLETEC UCM TestAdapter")] FortyIOs,
            /// <summary>
            /// This variant and ZeroIOsThreeSerialNumbers get no port setup, and every port method
            /// rejects them before acquiring the bus.
            /// </summary>
            [Description("GALLETEC UCM 00")] SerialNumber,
            [Description("GALLETEC UCM 16/24 ISO")] SixteenOutputsAndTwentyFourInputs,
            /// <summary>
            /// The only variant accepted by GetAndCheckURNSerialNumbers and SetURNSerialNumbers.
            /// </summary>
            [Description("GALLETEC UCM 00 A")] ZeroIOsThreeSerialNumbers
        };

        #endregion

        #region Private fields

        /// <summary>
        /// Eeprom at 0x50, created with i2CPath after the multiplexer entry has been appended. It
        /// holds the stroke counter and the item data that SetURNSerialNumbers rewrites.
        /// </summary>
        private Eeprom eeprom;
        /// <summary>
        /// Port expander at 0x60, created with the module only. Every method that talks to it
        /// therefore wraps the call in i2CPath.Enter and Leave.
        /// </summary>
        private PCA9698 pCA9698;
        /// <summary>
        /// Serial-number chip for the board itself. The constructor only creates it for
        /// SerialNumber, for SixteenOutputsAndTwentyFourInputs, or for factory major revision 2 and
        /// up; otherwise it stays null.
        /// </summary>
        private DS28CM00 dS28CM00;
        /// <summary>
        /// Multiplexer at the i2CAddressMuxer address. Its Set call decides which of the chips
        /// sharing address 0x50 behind it answers.
        /// </summary>
        private PCA9546A pCA9546A;
        /// <summary>
        /// Temperature sensor. Its address depends on the revision and the variant, as chosen in
        /// the constructor.
        /// </summary>
        private LM75A lM75A;
        /// <summary>
        /// Start address of the stroke counter. The four bytes from here hold the uint in the byte
        /// order BitConverter uses on the host.
        /// </summary>
        private const ushort E2P_ADDRESS_COUNTER_VALUE = 0x3fc1;
        /// <summary>
        /// Equals sizeof(uint), so BitConverter.ToUInt32 at offset 0 consumes exactly the bytes
        /// read.
        /// </summary>
        private const uint LEN_BYTES_COUNTER_VALUE = 4;
        /// <summary>
        /// Multiplexer setting for the board's own serial-number chip. The constructor passes the
        /// same value 2 as a literal.
        /// </summary>
        private const byte MUX_PATH_DS28CM00_GALLETEC_UCM_00 = 2;
        /// <summary>
        /// Path shared with the Eeprom and with the inherited I2CPath property. After construction
        /// its last entry is the multiplexer address.
        /// </summary>
        private I2CPath i2CPath;        

        #endregion

        #region Public properties

        /// <summary>
        /// Built on the same module, Eeprom and data list as this board, so it reads and writes the
        /// same chip.
        /// </summary>
        public IDCounterComponent IDCounterComponent { get; private set; }

        /// <summary>
        /// Set once in the constructor. Every port and serial-number method switches on it.
        /// </summary>
        public AdqUCMXBoardVersion Version { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the board and programs the port expander once. The order matters. The data list
        /// must be stored first, because FactorySignature comes from it and sets the LM75A address.
        /// The multiplexer address must be appended to the path before the Eeprom is created with
        /// that path.
        /// </summary>
        public ADQ_UCM_X(
            II2CModule i2CModule,
            I2CPath i2CPath,
            byte i2CAddressMuxer,
            AdqUCMXBoardVersion version,
            List<ItemHeader> data
            )
        {
            Debug.InfoWriteLine("GALLETEC UCM constructor.", "Function call");

            // Only the module is mandatory. A null path is replaced by a new one on the same
            // module.
            if (i2CModule == null)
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

            //I2CDevice properties 
            I2CPath = this.i2CPath;

            // Stored by reference, not copied. SetURNSerialNumbers adds and removes items in this
            // list, so the caller's list changes too.
            this.data = data;
            // Its majorRevisionNumber is used below for the sensor address and for whether the
            // serial-number chip exists, and again by GetUniqueSerialNumber.
            FactorySignature = ItemDataUtility.GetFactorySignature(data);

            this.Version = version;
            // Created before the path is extended and without the path object; later calls reach
            // it inside Enter/Leave brackets.
            pCA9698 = new PCA9698(i2CModule, 0x60);

            // Appends the multiplexer address to the path. The Eeprom built next receives the path
            // with this entry.
            this.i2CPath.InsertLast(i2CAddressMuxer, 1, 0);

            eeprom = new Eeprom(i2CModule, 0x50, this.i2CPath);
            IDCounterComponent = new IDCounterComponent(i2CModule, eeprom, data);

            // Worked cases: revision 1 with FortyOutputs gives 0x4F. Revision 1 with
            // SixteenOutputsAndTwentyFourInputs gives 0x48. Any revision other than 1 gives 0x48
            // for every variant.
            byte lM75AI2CAddress = (FactorySignature.majorRevisionNumber == 1 && Version != AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs) ? (byte)0x4F : (byte)0x48;

            lM75A = new LM75A(i2CModule, lM75AI2CAddress);

            // Entered once for the whole configuration phase and left once after it. The default
            // branch leaves it before throwing.
            this.i2CPath.Enter();
            pCA9546A = new PCA9546A(i2CModule, i2CAddressMuxer);

            // Sets direction and output structure per port, in port order Zero to Four. Input
            // ports always get DoNothing as structure, which matches the rule
            // SetOutStructureConfig enforces for inputs.
            switch (Version)
            {
                // All five ports become outputs with Source structure.
                case AdqUCMXBoardVersion.FortyOutputs:
                    pCA9698.SetOutConfig(
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output
                        );

                    pCA9698.SetOutStructureConfig(
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source
                        );

                    break;
                // Ports Zero and Four stay inputs, and One to Three become Source outputs. SetPort
                // later refuses Zero and Four for this variant.
                case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                    pCA9698.SetOutConfig(
                        PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Output,
                        PCA9698.OutConfig.Input
                        );

                    pCA9698.SetOutStructureConfig(
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.DoNothing
                        );

                    break;
                // All five ports become inputs and no structure is written. The later port methods
                // still accept writes to any port for this variant.
                case AdqUCMXBoardVersion.FortyIOs:
                    pCA9698.SetOutConfig(
                        PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Input,
                        PCA9698.OutConfig.Input
                        );

                    pCA9698.SetOutStructureConfig(
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing
                        );

                    break;

                // No expander setup. These variants never reach pCA9698 afterwards, because every
                // port method throws for them first.
                case AdqUCMXBoardVersion.SerialNumber:
                case AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers:
                    break;
                // Ports Zero to Two become inputs, and Three and Four become Source outputs.
                case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                    pCA9698.SetOutConfig(
                           PCA9698.OutConfig.Input,
                           PCA9698.OutConfig.Input,
                           PCA9698.OutConfig.Input,
                           PCA9698.OutConfig.Output,
                           PCA9698.OutConfig.Output
                           );

                    pCA9698.SetOutStructureConfig(
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.DoNothing,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source
                        );
                    break;
                // Leaving first keeps the path from staying entered when the exception escapes.
                default:
                    this.i2CPath.Leave();
                    throw new NotImplementedException("Unknown version: " + Version.GetDescription());
            }

            // Decides whether the board has a serial-number chip. For example, FortyOutputs at
            // revision 1 gets none, FortyOutputs at revision 2 gets one, and SerialNumber gets one
            // at any revision.
            if ((Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs) || (FactorySignature.majorRevisionNumber >= 2))
            {
                // Selects multiplexer setting 2 before the chip at 0x50 behind it is created.
                pCA9546A.Set(2); //UCM 00 serial number device
                dS28CM00 = new DS28CM00(i2CModule, 0x50);
            }

            this.i2CPath.Leave();

            Debug.InfoWriteLine("GALLETEC UCM constructor.", "Function exit");
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Drives every output port of the variant to 0x00. Input ports are not written, and the
        /// serial-number variants do nothing. All writes happen while the module is held, and the
        /// finally block releases it even if a write throws.
        /// </summary>
        public void Reset()
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                switch (Version)
                {
                    // Each branch enters and leaves the path again around its writes, nested
                    // inside the Enter made above the switch.
                    case AdqUCMXBoardVersion.FortyOutputs:
                        i2CPath.Enter();
                        // All five ports are outputs on this variant, so one SetPorts call clears
                        // them together.
                        pCA9698.SetPorts(
                            0x00,
                            0x00,
                            0x00,
                            0x00,
                            0x00
                        );
                        i2CPath.Leave();
                        break;
                    // Only One to Three are cleared, because Zero and Four are inputs on this
                    // variant.
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        i2CPath.Enter();
                        pCA9698.SetPort(PCA9698.Port.One, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Two, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                        i2CPath.Leave();
                        break;
                    // All five ports are written here, although the constructor configured them as
                    // inputs.
                    case AdqUCMXBoardVersion.FortyIOs:
                        i2CPath.Enter();
                        pCA9698.SetPort(PCA9698.Port.Zero, 0x00);
                        pCA9698.SetPort(PCA9698.Port.One, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Two, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Four, 0x00);
                        i2CPath.Leave();
                        break;
                    // Only Three and Four are cleared, the output ports of this variant.
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        i2CPath.Enter();
                        pCA9698.SetPort(PCA9698.Port.Three, 0x00);
                        pCA9698.SetPort(PCA9698.Port.Four, 0x00);
                        i2CPath.Leave();
                        break;
                    case AdqUCMXBoardVersion.SerialNumber:
                    case AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers:
                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + Version.GetDescription());
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }


        /// <summary>
        /// Kept for existing callers. It reads the signature directly from the Eeprom while the
        /// module is held, whereas the constructor takes FactorySignature from the data list.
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
        /// Changes the structure and direction of one port. Each PCA9698 call passes DoNothing in
        /// the other four positions, so only the chosen port is addressed. The structure is always
        /// written before the direction. outConfig defaults to Output.
        /// </summary>
        public void SetOutStructureConfig(
            PCA9698.Port port,
            PCA9698.OutStructureConfig outStructureConfig,
            PCA9698.OutConfig outConfig = PCA9698.OutConfig.Output
            )
        {
            // An Input direction combined with any structure other than DoNothing is refused
            // before the bus is acquired. Input with DoNothing is accepted and turns the port into
            // an input.
            if (outConfig == PCA9698.OutConfig.Input && outStructureConfig != PCA9698.OutStructureConfig.DoNothing)
            {
                throw new Exception("The structure of inputs is not allowed to be changed!");
            }

            // The serial-number variants have no expander setup, so they fail here before Acquire.
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException("This board dose not support changing the output structure.");
            }

            try
            {
                i2CModule.Acquire();

                switch (Version)
                {
                    // For FortyOutputs, and likewise FortyIOs below, the five port checks are
                    // separate ifs. A port value matching none of them writes nothing and returns
                    // normally.
                    case AdqUCMXBoardVersion.FortyOutputs:
                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Zero)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.One)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Two)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig
                                );
                            i2CPath.Leave();
                        }

                        break;
                    // Only One to Three may change on this variant. Zero and Four fall into the
                    // else branch and throw after Acquire, and the finally block still releases
                    // the module.
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.One)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }
                        else if (port == Circuits.Chips.PCA9698.PCA9698.Port.Two)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }
                        else if (port == Circuits.Chips.PCA9698.PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }
                        else
                        {
                            throw new NotSupportedException("This port is not an output port. Only the structure of output ports can be changed.");
                        }

                        break;
                    // Handled the same way as FortyOutputs, although the constructor made every
                    // port an input. Calling with the default Output direction switches the chosen
                    // port to an output.
                    case AdqUCMXBoardVersion.FortyIOs:
                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Zero)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.One)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Two)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig,
                                PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }

                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig
                                );
                            i2CPath.Leave();
                        }

                        break;
                    // Only Three and Four may change on this variant. Any other port throws.
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Three)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                    PCA9698.OutStructureConfig.DoNothing,
                                    PCA9698.OutStructureConfig.DoNothing,
                                    PCA9698.OutStructureConfig.DoNothing,
                                    outStructureConfig,
                                    PCA9698.OutStructureConfig.DoNothing
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig,
                                PCA9698.OutConfig.DoNothing
                                );
                            i2CPath.Leave();
                        }
                        else if (port == Circuits.Chips.PCA9698.PCA9698.Port.Four)
                        {
                            i2CPath.Enter();
                            pCA9698.SetOutStructureConfig(
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                PCA9698.OutStructureConfig.DoNothing,
                                outStructureConfig
                                );

                            pCA9698.SetOutConfig(
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                PCA9698.OutConfig.DoNothing,
                                outConfig
                                );
                            i2CPath.Leave();
                        }
                        else
                        {
                            throw new NotSupportedException("This port is not an output port. Only the structure of output ports can be changed.");
                        }
                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + Version.GetDescription());
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the structure of all five ports from the expander in one call. The outs are preset
        /// to DoNothing before the variant check, and the chip read then overwrites all five.
        /// </summary>
        public void GetOutStructureConfig(
            out PCA9698.OutStructureConfig osc0,
            out PCA9698.OutStructureConfig osc1,
            out PCA9698.OutStructureConfig osc2,
            out PCA9698.OutStructureConfig osc3,
            out PCA9698.OutStructureConfig osc4
            )
        {
            osc0 = PCA9698.OutStructureConfig.DoNothing;
            osc1 = PCA9698.OutStructureConfig.DoNothing;
            osc2 = PCA9698.OutStructureConfig.DoNothing;
            osc3 = PCA9698.OutStructureConfig.DoNothing;
            osc4 = PCA9698.OutStructureConfig.DoNothing;

            // Variants without expander setup fail before the bus is taken.
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException("This board dose not support any output structure.");
            }

            try
            {
                i2CModule.Acquire();

                // All four I/O variants share one read. The default branch is reached only for a
                // Version value outside the named enum members.
                switch (Version)
                {
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        i2CPath.Enter();
                        pCA9698.GetOutStructureConfig(out osc0, out osc1, out osc2, out osc3, out osc4);
                        i2CPath.Leave();
                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + Version.GetDescription());
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Same pattern as GetOutStructureConfig, but reads the direction of each of the five
        /// ports.
        /// </summary>
        public void GetOutConfig(
            out PCA9698.OutConfig oc0,
            out PCA9698.OutConfig oc1,
            out PCA9698.OutConfig oc2,
            out PCA9698.OutConfig oc3,
            out PCA9698.OutConfig oc4
            )
        {
            oc0 = PCA9698.OutConfig.DoNothing;
            oc1 = PCA9698.OutConfig.DoNothing;
            oc2 = PCA9698.OutConfig.DoNothing;
            oc3 = PCA9698.OutConfig.DoNothing;
            oc4 = PCA9698.OutConfig.DoNothing;

            // Rejected before Acquire, so nothing on the bus is touched for serial-number boards.
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException("This board dose not support any output structure.");
            }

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
                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + Version.GetDescription());
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes one port after checking that it is an output for the variant. FortyOutputs and
        /// FortyIOs allow any port. TwentyfourOutputsAndSixteenInputs refuses Zero and Four.
        /// SixteenOutputsAndTwentyFourInputs refuses Zero, One and Two. These lists match the
        /// directions set in the constructor, except for FortyIOs.
        /// </summary>
        public void SetPort(PCA9698.Port port, byte portValue)
        {
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException("This board dose not support any port settings.");
            }

            try
            {
                i2CModule.Acquire();

                switch (Version)
                {
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                        break;
                    case AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Zero ||
                            port == Circuits.Chips.PCA9698.PCA9698.Port.Four
                            )
                        {
                            throw new NotSupportedException(
                            $"The port {port.GetDescription()} is an input port. Only output ports can be set."
                            );
                        }
                        break;
                    case AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:
                        if (port == Circuits.Chips.PCA9698.PCA9698.Port.Zero ||
                            port == Circuits.Chips.PCA9698.PCA9698.Port.One ||
                            port == Circuits.Chips.PCA9698.PCA9698.Port.Two
                            )
                        {
                            throw new NotSupportedException(
                            $"The port {port.GetDescription()} is an input port. Only output ports can be set."
                            );
                        }

                        break;
                    default:
                        throw new NotImplementedException("Unknown version: " + Version.GetDescription());
                }

                // Reached only when the version switch did not throw; the write happens inside its
                // own Enter/Leave bracket.
                i2CPath.Enter();
                pCA9698.SetPort(port, portValue);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads all five ports whatever the variant, input ports included. Unlike SetPorts, there
        /// is no per-variant filter after the serial-number check.
        /// </summary>
        public void GetPorts(
            out byte portZero,
            out byte portOne,
            out byte portTwo,
            out byte portThree,
            out byte portFour
            )
        {
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException("This board dose not support any port settings.");
            }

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
        /// Writes only the output ports of the variant and silently ignores the other arguments.
        /// For example, on SixteenOutputsAndTwentyFourInputs a call with 1, 2, 3, 4, 5 writes 4 to
        /// port Three and 5 to port Four.
        /// </summary>
        public void SetPorts(
            byte portZero,
            byte portOne,
            byte portTwo,
            byte portThree,
            byte portFour
            )
        {
            if (Version == AdqUCMXBoardVersion.SerialNumber || Version == AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException("This board dose not support any port settings.");
            }

            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();

                switch (Version)
                {
                    // All five are written for FortyIOs too, even though the constructor set them
                    // as inputs.
                    case AdqUCMXBoardVersion.FortyOutputs:
                    case AdqUCMXBoardVersion.FortyIOs:
                        pCA9698.SetPort(PCA9698.Port.Zero, portZero);
                        pCA9698.SetPort(PCA9698.Port.One, portOne);
                        pCA9698.SetPort(PCA9698.Port.Two, portTwo);
                        pCA9698.SetPort(PCA9698.Port.Three, portThree);
                        pCA9698.SetPort(PCA9698.Port.Four, portFour);
                        break;
                    // portZero and portFour are dropped, because those ports are inputs here.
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
                        throw new NotImplementedException("Unknown version: " + Version.GetDescription());
                }

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Overwrites the counter with value. BitConverter produces four bytes in host order; for
        /// example, 1 becomes 01 00 00 00 on a little-endian machine.
        /// </summary>
        public void SetStrokeCounter(uint value)
        {
            try
            {
                i2CModule.Acquire();
                byte[] data = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, data);

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the four counter bytes and converts them back with the same byte order
        /// SetStrokeCounter used. value is preset to 0 so the out parameter is assigned on every
        /// path.
        /// </summary>
        public void GetStrokeCounter(out uint value)
        {
            value = 0;

            try
            {
                i2CModule.Acquire();
                byte[] data;
                eeprom.Read(E2P_ADDRESS_COUNTER_VALUE, LEN_BYTES_COUNTER_VALUE, out data);

                value = BitConverter.ToUInt32(data, 0);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads, adds one and writes back, all within a single Acquire/Release bracket. For
        /// example, a stored 41 is written back as 42 and returned.
        /// </summary>
        public void IncrementStrokeCounter(out uint value)
        {
            try
            {
                i2CModule.Acquire();
                byte[] data;
                eeprom.Read(E2P_ADDRESS_COUNTER_VALUE, LEN_BYTES_COUNTER_VALUE, out data);

                value = BitConverter.ToUInt32(data, 0);

                // At uint.MaxValue (4294967295) it throws instead of wrapping to 0, and nothing is
                // written, so the stored counter stays at its maximum.
                if (value == uint.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("counter value");
                }
                value++;


                data = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, data);

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Mirror of IncrementStrokeCounter, again as one read-modify-write while the module is
        /// held. For example, a stored 42 is written back as 41.
        /// </summary>
        public void DecrementStrokeCounter(out uint value)
        {
            try
            {
                i2CModule.Acquire();
                byte[] data;
                eeprom.Read(E2P_ADDRESS_COUNTER_VALUE, LEN_BYTES_COUNTER_VALUE, out data);

                value = BitConverter.ToUInt32(data, 0);


                // At 0 it throws instead of wrapping to uint.MaxValue, and the stored value stays
                // 0.
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("counter value");
                }

                value--;

                data = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, data);

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes four zero bytes, the same result as SetStrokeCounter(0).
        /// </summary>
        public void ResetStrokeCounter()
        {
            try
            {
                i2CModule.Acquire();
                uint value = 0;
                byte[] data = BitConverter.GetBytes(value);

                eeprom.Write(E2P_ADDRESS_COUNTER_VALUE, data);

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the board's own serial-number chip through multiplexer setting 2. The guard
        /// refuses only boards that are neither SerialNumber nor SixteenOutputsAndTwentyFourInputs
        /// and have major revision 1, the same revision 1 cases in which the constructor creates no
        /// chip.
        /// </summary>
        public void GetUniqueSerialNumber(out ulong serialNumber)
        {
            if (Version != AdqUCMXBoardVersion.SerialNumber &&
                Version != AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs &&
                FactorySignature.majorRevisionNumber == 1)
            {
                throw new NotSupportedException("This board has no hard coded serial number !");
            }

            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                // The multiplexer is set on every call, because GetAndCheckURNSerialNumbers leaves
                // it on setting 8.
                pCA9546A.Set(MUX_PATH_DS28CM00_GALLETEC_UCM_00); //UCM 00 serial number device
                dS28CM00.GetSerialNumber(out serialNumber);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }


        /// <summary>
        /// Reads the serial numbers behind multiplexer settings 2, 4 and 8 and compares each with
        /// the matching field of the ADQ_UCM_00_A item in the data list. The three numbers
        /// read are returned whether or not they match, and each flag tells whether its pair is
        /// exactly equal.
        /// </summary>
        public void GetAndCheckURNSerialNumbers(out ulong portTwo,
            out bool isPortTwoValid, 
            out ulong portFour,
            out bool isPortFourValid, 
            out ulong portEight,
            out bool isPortEightValid)
        {
            if (Version != AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException(
                    "This function is only supported by the GALLETEC UCM 00 A board.");
            }

            // The flags start false and are set only by an exact match below.
            isPortTwoValid = false;
            isPortFourValid = false;
            isPortEightValid = false;
            try
            {
                i2CModule.Acquire();

                // Three driver objects on the same address 0x50. Which physical chip answers
                // depends on the multiplexer setting chosen just before each read. The return
                // value of TryGetSerialNumber is not used, and validity is decided only by the
                // comparison below.
                DS28CM00 dS28CM00_PortTwo = new DS28CM00(i2CModule, 0x50);
                DS28CM00 dS28CM00_PortFour = new DS28CM00(i2CModule, 0x50);
                DS28CM00 dS28CM00_PortEight = new DS28CM00(i2CModule, 0x50);

                i2CPath.Enter();

                // Setting 2 is the same as the board's own serial-number path used by
                // GetUniqueSerialNumber.
                pCA9546A.Set(MUX_PATH_DS28CM00_GALLETEC_UCM_00); 
                dS28CM00_PortTwo.TryGetSerialNumber(out portTwo);

                pCA9546A.Set(4);
                dS28CM00_PortFour.TryGetSerialNumber(out portFour);

                // After this read the multiplexer stays on setting 8, which is why
                // GetUniqueSerialNumber reselects its setting.
                pCA9546A.Set(8);
                dS28CM00_PortEight.TryGetSerialNumber(out portEight);

                i2CPath.Leave();

                // The stored values come from the in-memory data list, not from a fresh Eeprom
                // read. They reflect the list at construction plus any changes made through
                // SetURNSerialNumbers on this instance.
                StructADQUCM00A data_A;
                try
                {
                    data_A = ((ADQ_UCM_00_A)ItemDataUtility.GetDataElement(data,
                        ItemHeader.ItemType.ADQ_UCM_00_A)).URNSerialNumbers;
                }
                catch (Exception ex)
                {
                    // Any exception from the lookup or the cast is rethrown with this message and
                    // the original as inner exception, before any flag is set.
                    throw new Exception("Failed to get serial numbers from EEPROM.", ex);
                }

                // Equality is the only criterion. For example, reading 0x1234 against a stored
                // 0x1234 sets the flag, and any other value leaves it false.
                if (portTwo == data_A.portTwoSerialNumber)
                {
                    isPortTwoValid = true;
                }

                if (portFour == data_A.portFourSerialNumber)
                {
                    isPortFourValid = true;
                }

                if (portEight == data_A.portEightSerialNumber)
                {
                    isPortEightValid = true;
                }

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Stores new URN serial numbers both in the Eeprom and in the data list. If a fresh Eeprom
        /// load contains a ADQ_UCM_00_A item, it is overwritten by its hash and replaced in
        /// the list. If none exists, a new item is saved and appended. In both cases an IDCounter
        /// item is saved afterwards.
        /// </summary>
        public void SetURNSerialNumbers(StructADQUCM00A structADQUCM00A)
        {
            if (Version != AdqUCMXBoardVersion.ZeroIOsThreeSerialNumbers)
            {
                throw new NotSupportedException(
                    "This function is only supported by the GALLETEC UCM 00 A board.");
            }

            try
            {
                try
                {
                    i2CModule.Acquire();

                    List<ItemHeader> datBakup;
                    // Loaded from the Eeprom rather than taken from the data list, so the hash
                    // passed to OverrideUserData is the one currently stored on the chip.
                    eeprom.LoadData(out datBakup);

                    ADQ_UCM_00_A newUCMData = new ADQ_UCM_00_A();
                    newUCMData.URNSerialNumbers = structADQUCM00A;

                    bool headerFound = false;
                    foreach (ItemHeader item in datBakup)
                    {
                        if(item.Header.type == ItemHeader.ItemType.ADQ_UCM_00_A)
                        {
                            eeprom.OverrideUserData(newUCMData, item.Header.UintHash);
                            // Removes every list entry carrying the old hash before adding the new
                            // item, so the old entry does not remain alongside the replacement.
                            data.RemoveAll(x => x.Header.UintHash == item.Header.UintHash);
                            data.Add(newUCMData);
                            headerFound = true;
                            // Only the first matching item is replaced. Any later item of the same
                            // type in the loaded data is left untouched.
                            break;
                        }
                    }

                    // Without an existing item, the new one is saved as a one-element list and
                    // appended to the in-memory data.
                    if (!headerFound)
                    {
                        eeprom.SaveData(new List<ItemHeader>() { newUCMData });
                        data.Add(newUCMData);
                    }

                    // Runs on both paths, after the ADQ_UCM_00_A item has been written.
                    eeprom.SaveData(new List<ItemHeader> { new IDCounter() });
                }
                catch (Exception ex)
                {
                    // Every failure in the inner block, Acquire included, surfaces with this
                    // message and the cause as inner exception. The outer finally still calls
                    // Release.
                    throw new Exception("Failed to save serial numbers to EEPROM. ", ex);
                }

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// All temperature methods follow the same shape: hold the module, enter the path, call the
        /// LM75A driver, leave the path. Values and units are whatever the driver returns.
        /// </summary>
        public void GetTemperature(out double temperature)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.GetTemperature(out temperature);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the hysteresis threshold through the same Acquire, Enter, call, Leave sequence.
        /// </summary>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.GetHysteresisTemperature(out hysteresisTemperature);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the over-temperature shutdown threshold the same way.
        /// </summary>
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.GetOverTemperatureShutdown(out overTemperatureShutdown);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the polarity setting of the over-temperature output from the sensor.
        /// </summary>
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.GetPolarityOverTemperatureShutdown(out polarity);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Writes the polarity setting, bracketed by Acquire/Release and Enter/Leave like the
        /// reads.
        /// </summary>
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.SetPolarityOverTemperatureShutdown(polarity);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// The applied value comes back in realHysteresisTemperature, separately from the request.
        /// Callers should use that value instead of assuming the desired one was stored as given.
        /// </summary>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {

            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Same pattern as SetHysteresisTemperature: the driver's applied threshold is returned in
        /// realOverTemperatureShutdown.
        /// </summary>
        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();

                i2CPath.Enter();
                lM75A.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads bytesToRead bytes from any Eeprom address while the module is held, releasing it
        /// in the finally even if the read throws.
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
        /// Write counterpart of ReadEeprom: one Eeprom write at the given address inside its own
        /// Acquire/Release bracket.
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

        #endregion
    }

}
