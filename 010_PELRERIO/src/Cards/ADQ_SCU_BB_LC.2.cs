/*
 * Models one signal-conditioning card reached over a shared I2C module, which carries an LM75A
 * temperature sensor and an EEPROM. The constructor takes the factory signature from the supplied
 * item list and picks fixed gain and attenuation constants from its revision. It then builds the
 * I2C path used to reach the card. Each hardware accessor acquires the module first, and the
 * temperature calls also enter baseBoard. Both steps are undone in finally blocks, so the module
 * is released even if the device call throws.
 */
using System;
using System.Collections.Generic;

using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Cards.Path;

namespace PELRERIO.Cards
{
    public class ADQ_SCU_BB_LC : SignalConditioning_I2CDevice
    {
        /// <summary>
        /// Only touched between baseBoard.Enter and baseBoard.Leave in the methods below, so the
        /// path is in place while the sensor is addressed.
        /// </summary>
        private readonly LM75A tempSensor;
        /// <summary>
        /// Shared routing for this card: the same instance is exposed through I2CPath, entered by
        /// the temperature methods, and passed to the Eeprom.
        /// </summary>
        private readonly I2CPath baseBoard;

        /// <summary>
        /// These six constants are filled once by SetGainValuesDependingOnVersion in the
        /// constructor. GetAIOverallGain reads only the two input "Low" values.
        /// </summary>
        private double _analogInputGainLow;    
        private double _analogInputGainHigh;
        private double _analogInputAttenuationLow;
        private double _analogInputAttenuationHigh;

        private double _analogOutputGainLow;
        private double _analogOutputGainHigh;

        public ADQ_SCU_BB_LC(Interface_I2CModule i2CModule, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            this.i2CModule = i2CModule;
            this.data = data;

            // Takes the first FactorySignature item in the list and stops. Later items of that
            // type are ignored.
            foreach (var itemData in this.data)
            {          
                if (itemData.Header.type == Structures.ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((Structures.FactorySignature)itemData).Signature;
                    break;
                }
            }

            tempSensor = new LM75A(i2CModule,0x4F); //temp
            // For example, a major revision of 2 and a minor revision of 1 give "2.1". This string
            // must exactly match a case in SetGainValuesDependingOnVersion.
            string lcVersion = FactorySignature.majorRevisionNumber.ToString() + '.' + FactorySignature.minorRevisionNumber.ToString();            
            // Throws for any revision other than 2.0 or 2.1, so construction fails before the path
            // and the EEPROM are set up.
            SetGainValuesDependingOnVersion(lcVersion,out _analogInputGainLow,out _analogInputGainHigh, out _analogInputAttenuationLow, out _analogInputAttenuationHigh, out _analogOutputGainLow, out _analogOutputGainHigh);

            baseBoard = new I2CPath(i2CModule);
            I2CPath = baseBoard;
            // The hop is appended before the Eeprom is constructed, so the Eeprom receives the
            // complete path.
            baseBoard.InsertLast(0x70, 0x01); //No es importante donde me lleva el path solo necesito que el puerto i2c de la LC quede enrutado
            eeprom = new Eeprom(i2CModule, 0x52, baseBoard); //dirección física de la EEPROM de la LC
        }

        /// <summary>
        /// With the 2.0/2.1 constants this gives 0.25 * 1 * 1 = 0.25. The high gain and attenuation
        /// values are not used here.
        /// </summary>
        public void GetAIOverallGain(out double overallGain) //FORZADO PARA LC2.X
        {
            //Ganancia del adc * atenuación del adc = overall gain del adc
            overallGain = _analogInputAttenuationLow * _analogInputGainLow * 1;
        }

        public void GetTemperature(out double temperature)
        {
            try
            {
                // Lock order is acquire module, then enter path. The inner finally leaves the path
                // before the outer finally releases the module, so routing is restored while the
                // bus is still held.
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    tempSensor.GetTemperature(out temperature);
                }
                finally
                {
                    baseBoard.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    // The sensor returns the value it actually applied in
                    // realOverTemperatureShutdown, which may differ from the desired value.
                    tempSensor.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);
                }
                finally
                {
                    baseBoard.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    tempSensor.GetOverTemperatureShutdown(out overTemperatureShutdown);
                }
                finally
                {
                    baseBoard.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    // As with the shutdown setter, the value reported back comes from the sensor
                    // rather than being echoed from the request.
                    tempSensor.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
                }
                finally
                {
                    baseBoard.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    tempSensor.GetHysteresisTemperature(out hysteresisTemperature);
                }
                finally
                {
                    baseBoard.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    tempSensor.SetPolarityOverTemperatureShutdown(polarity);
                }
                finally
                {
                    baseBoard.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                baseBoard.Enter();
                try
                {
                    tempSensor.GetPolarityOverTemperatureShutdown(out polarity);
                }
                finally
                {
                    baseBoard.Leave();
                }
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
                // The path is not entered here. Routing relies on the baseBoard path that the
                // Eeprom received at construction.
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
                // Writes the whole array starting at address while the module is held. The write
                // length is the length of values.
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

        private void SetGainValuesDependingOnVersion(string lcVersion, out double aiGainLo, out double aiGainHi, out double aiAttLo, out double aiAttHi, out double aoGainLo, out double aoGainHi)
        {
            // The match is an exact string comparison, so "2.0" and "2.1" share one set of
            // constants. Any other value, such as "2.2" or "3.0", reaches the default branch.
            switch (lcVersion)
            {
                case "2.0":
                case "2.1":
                    aiGainLo = 1;
                    aiGainHi = 1;
                    //attenuation low
                    aiAttLo = 0.25;
                    //attenuation high
                    aiAttHi = 0.25;
                    aoGainLo = 1;
                    aoGainHi = 1;
                    break;
                default:
                    // Every out parameter must be assigned on a normal return, so the default
                    // branch has to throw rather than fall through.
                    throw new Exception("Unknown LC version !");
            }
        }

    }
}
