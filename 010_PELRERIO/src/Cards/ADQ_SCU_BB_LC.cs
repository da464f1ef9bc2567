/*
 * Drives one signal-conditioning base board on a shared I2C bus. The constructor finds the factory
 * signature in the item list and builds a "major.minor" revision string from it. That string
 * selects the gain and attenuation constants. The constructor then builds the bus path through the
 * hop at 0x70 and creates the EEPROM object at 0x52 on that path. Every public bus method takes
 * the shared module with Acquire and releases it in a finally block. The temperature methods also
 * enter the base-board path around each sensor call, because the sensor was created without that
 * path.
 */
using PELRERIO.Cards.Components;
using static PELRERIO.Cards.Constants.GlobalStructs;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace PELRERIO.Cards
{
    public class ADQ_SCU_BB_LC : SignalConditioning_I2CDevice
    {
        /// <summary>
        /// Sensor at bus address 0x4F, built on the module alone, so it is reached only while
        /// baseBoard has been entered.
        /// </summary>
        private readonly LM75A tempSensor;
        #region LC Definition

        /// <summary>
        /// Path from the module through the 0x70 hop, built once in the constructor and shared by
        /// the sensor calls and the EEPROM.
        /// </summary>
        readonly I2CPath baseBoard;

        #endregion
        #region Gain config values
        /// <summary>
        /// The six gain fields are written once, by the version switch in the constructor, and
        /// never change afterwards.
        /// </summary>
        double _analogInputGainLow;
        double _analogInputGainHigh;
        double _analogInputAttenuationLow;
        double _analogInputAttenuationHigh;
        double _analogOutputGainLow;
        double _analogOutputGainHigh;
        #endregion

        #region Constructor
        /// <summary>
        /// Fields are set in a fixed order: signature, then sensor and gains, then path and EEPROM.
        /// An unknown revision throws before the path or EEPROM exist, so no half-built object is
        /// returned. The i2CPath argument is never read; the path is always rebuilt here.
        /// </summary>
        public ADQ_SCU_BB_LC(II2CModule i2CModule, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            DebugManager.Debug.InfoWriteLine("ADQ SCU BB LC constructor.", "Function call");

            // Store member variables.
            this.i2CModule = i2CModule;
            // The item list is kept, and only its first FactorySignature entry is used here.
            this.data = data;
            // Get the factory signature header from data structure
            foreach (ItemHeader item in this.data)
            {
                // Compare item type
                if (item.Header.type == ItemHeader.ItemType.FactorySignature) 
                {
                    // The loop stops at the first match, so any later FactorySignature items in
                    // the list are ignored.
                    FactorySignature = ((Constants.Structures.FactorySignature)item).Signature;
                    break;
                }
            }

            // Create the temperature sensor
            tempSensor = new LM75A(i2CModule, 0x4F);

            // For example, major 2 and minor 1 give "2.1". The string must match a switch case
            // exactly, so "2.01" or "3.0" would fail.
            string lcVersion = FactorySignature.majorRevisionNumber.ToString() + "." + FactorySignature.minorRevisionNumber.ToString();

            // Check the version and set the behavior
            SetGainValuesDependingOnVersion(lcVersion,
                                            out _analogInputGainLow,
                                            out _analogInputGainHigh,
                                            out _analogInputAttenuationLow,
                                            out _analogInputAttenuationHigh,
                                            out _analogOutputGainLow,
                                            out _analogOutputGainHigh
                                           );
            // The path starts at the module and is published through I2CPath before the hop is
            // appended. Both names refer to the same object, so the appended hop is seen through
            // either.
            this.baseBoard = new I2CPath(i2CModule);
            this.I2CPath = baseBoard;
            // Adds the hop at bus address 0x70, with the two further arguments as given. It must
            // come before the EEPROM is created, since that object is handed this path.
            this.baseBoard.InsertLast(0x70, 1, 0);
            // The EEPROM at 0x52 is given the extended path, so the EEPROM methods below do not
            // enter the path themselves.
            this.eeprom = new Eeprom(i2CModule, 0x52, this.baseBoard);

            DebugManager.Debug.InfoWriteLine("ADQ SCU BB LC constructor.", "Function exit");
        }
        #endregion


        ///////////////////////////////
        #region ADQ_SCU_BB_LC Interface
        ///////////////////////////////

        /// <summary>
        /// Get the overall gain for analog input
        /// </summary>
        /// <param name="overallGain">Overall Gain</param>
        public void GetAIOverallGain(out double overallGain)
        {
            // Uses only the low-range input values. For revisions 2.0 and 2.1 this gives 0.25 ×
            // 1.0 × 1.0 = 0.25. The high-range values do not affect the result.
            overallGain = _analogInputAttenuationLow * _analogInputGainLow * 1.0;
        }

        /// <summary>
        /// Get the temperature from the temperature sensor
        /// </summary>
        /// <param name="temperature">Temperature in Celsius</param>
        public void GetTemperature(out double temperature)
        {
            // Acquire, then Enter, read and Leave, with Release in finally. The bus lock is freed
            // even when the read throws. Leave also runs in that case, because it is inside an
            // inner finally block.
            try
            {
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                try
                {
                    // The reading arrives in Celsius through the out parameter; no conversion happens
                    // here.
                    this.tempSensor.GetTemperature(out temperature);
                }
                finally
                {
                    this.baseBoard.Leave();
                }
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Set the Over temperature shutdown of the local conditioning present in the receptor one
        /// </summary>
        /// <param name="desiredOverTemperatureShutdown">Desired Over Temperature Shutdown</param>
        /// <param name="realOverTemperatureShutdown">Real Over Temperature Shutdown</param>
        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                // The module must be acquired before the path is entered, because the path
                // switching uses the same bus.
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                // The sensor reports the threshold it actually stored in
                // realOverTemperatureShutdown, which can differ from the requested value.
                this.tempSensor.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);
                this.baseBoard.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Get Over Temperature Shutdown value in the local conditioning present in the receptor one
        /// </summary>
        /// <param name="overTemperatureShutdown">Real Over Temperature Shutdown</param>
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                // Reads back the stored shutdown threshold. This can confirm what an earlier
                // SetOverTemperatureShutdown call left in the sensor.
                this.tempSensor.GetOverTemperatureShutdown(out overTemperatureShutdown);
                this.baseBoard.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Set the hysteresis temperature of the local conditioning present in the receptor one
        /// </summary>
        /// <param name="desiredHysteresisTemperature">Desired hysteresis Temperature</param>
        /// <param name="realHysteresisTemperature">Real hysteresis Temperature</param>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                // As with the shutdown limit, the sensor returns the hysteresis value it actually
                // kept, not the one requested.
                this.tempSensor.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
                this.baseBoard.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Get the hysteresis temperature of the local conditioning present in the receptor one
        /// </summary>
        /// <param name="hysteresisTemperature">Actual hysteresis Temperature</param>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                // Same acquire, enter, leave and release sequence as the other sensor reads, with
                // Release in finally.
                this.tempSensor.GetHysteresisTemperature(out hysteresisTemperature);
                this.baseBoard.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Set the polarity over temperature shutdown of the local conditioning present in the receptor one
        /// </summary>
        /// <param name="polarity">Polarity</param>
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                // The polarity is passed to the sensor unchanged; no value is returned.
                this.tempSensor.SetPolarityOverTemperatureShutdown(polarity);
                this.baseBoard.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Get the polarity over temperature shutdown of the local conditioning present in the receptor one
        /// </summary>
        /// <param name="polarity">Polarity</param>
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                this.i2CModule.Acquire();
                this.baseBoard.Enter();
                // The enum value comes back from the sensor as it is currently stored.
                this.tempSensor.GetPolarityOverTemperatureShutdown(out polarity);
                this.baseBoard.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Read from Signal Conditioning EEPROM
        /// </summary>
        /// <param name="address">EEPROM Address</param>
        /// <param name="bytesToRead">Bytes to read</param>
        /// <param name="values">Byte array</param>
        public void ReadEeprom(UInt16 address, UInt32 bytesToRead, out byte[] values)
        {
            try
            {
                this.i2CModule.Acquire();
                // Only the bus lock is taken here. Path entry is left to the Eeprom object, which
                // holds baseBoard.
                this.eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Write in Signal Conditioning EEPROM
        /// </summary>
        /// <param name="address">EEPROM Address</param>
        /// <param name="values">Bytes to write</param>
        public void WriteEeprom(UInt16 address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                // The buffer and start address are passed through unchanged, with no length or
                // range check in this method.
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Read factory signature information from EEPROM in LC
        /// </summary>
        /// <param name="factorySignature">Factory signature information</param>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                this.i2CModule.Acquire();
                // Reads the signature from the EEPROM on each call, unlike the FactorySignature
                // property, which the constructor takes from the item list.
                this.eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Set the gains in the SCU BB LC depending on LC version
        /// </summary>
        /// <param name="lcVersion">LC version</param>
        /// <param name="aiGainLo">Input gain BHD in the low voltage range</param>
        /// <param name="aiGainHi">Input gain BHD in the high voltage range</param>
        /// <param name="aiAttLo">Input attenuator gain in the low voltage range</param>
        /// <param name="aiAttHi">Input attenuator gain in the high voltage range</param>
        /// <param name="aoGainLo">Output gain in the low voltage range</param>
        /// <param name="aoGainHi">Output gain in the high voltage range</param>
        private void SetGainValuesDependingOnVersion(string lcVersion, out double aiGainLo, out double aiGainHi, out double aiAttLo,
                                                     out double aiAttHi, out double aoGainLo, out double aoGainHi)
        {
            // Every output starts at unity. The matching case then sets all six outputs, and the
            // default case throws instead of returning.
            aiGainLo = 1.0;
            aiGainHi = 1.0;
            aiAttLo = 1.0;
            aiAttHi = 1.0;
            aoGainLo = 1.0;
            aoGainHi = 1.0;

            // Exact string match on the revision string built in the constructor. Only "2.0" and
            // "2.1" are accepted.
            switch (lcVersion)
            {
                case "2.0":
                case "2.1":
                    aiGainLo = 1.0;
                    aiGainHi = 1.0;
                    // Attenuation of 0.25 in both ranges. This is the only factor below one, and
                    // it sets the 0.25 overall input gain.
                    aiAttLo = 0.25;
                    aiAttHi = 0.25;
                    aoGainLo = 1.0;
                    aoGainHi = 1.0;
                    break;

                default:
                    // A plain Exception with no revision detail. It propagates out of the
                    // constructor, so no instance is created for an unlisted revision.
                    throw new Exception("Unknown LC version !");
            }
        }
        #endregion
    }
}
