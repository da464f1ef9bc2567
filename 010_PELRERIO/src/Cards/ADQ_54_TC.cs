/*
 * Drives a card with four MCP960X thermocouple chips at fixed I2C addresses and an EEPROM at 0x50,
 * all reached through one I2CPath. Each public operation maps a ThermoCoupleUnit to its chip. It
 * then acquires the shared module, enters the path, makes the one chip call and leaves the path.
 * The module is released in finally. Acquire comes before Enter, so the path switches only while
 * this caller holds the module.
 */
using System;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    public class ADQ_54_TC : I2CDevice
    {
        public enum ThermoCoupleUnit : uint { Unit_0 = 0, Unit_1 = 1, Unit_2 = 2, Unit_3 = 3 }
        private readonly I2CPath i2CPath;
        private Eeprom eeprom;
        private readonly MCP960X mCP960X_0;
        private readonly MCP960X mCP960X_1;
        private readonly MCP960X mCP960X_2;
        private readonly MCP960X mCP960X_3;
        public ADQ_54_TC(II2CModule i2CModule, I2CPath i2CPath)
        { 
            this.i2CModule = i2CModule ?? throw new System.ArgumentNullException("i2CModule");

            // A null path is replaced by a new I2CPath built from the module, so every later Enter
            // and Leave has a path to act on.
            if(i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }
            this.i2CPath = i2CPath;

            // The same path goes into the private field used by the methods here and into the
            // I2CPath property of the base type.
            this.I2CPath = i2CPath;

            eeprom = new Eeprom(i2CModule, 0x50, i2CPath);
            // GetChipByThermoCoupleUnit maps Unit_0 to Unit_3 onto these four chips in order, so
            // changing an address here changes which chip that unit talks to.
            mCP960X_0 = new MCP960X(i2CModule, 0x67);
            mCP960X_1 = new MCP960X(i2CModule, 0x62);
            mCP960X_2 = new MCP960X(i2CModule, 0x65);
            mCP960X_3 = new MCP960X(i2CModule, 0x60);
        }
        public void SetConfiguration(ThermoCoupleUnit unit, MCP960X.ThermoCoupleType thermoCoupleType, MCP960X.FilterCoefficient filterCoefficient, MCP960X.ADCMeasurementResolution adcMeasurementResolution)
        {
            MCP960X mCP960X = GetChipByThermoCoupleUnit(unit);
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                mCP960X.SetConfig(thermoCoupleType, filterCoefficient, adcMeasurementResolution);
                i2CPath.Leave();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetConfiguration(ThermoCoupleUnit unit, out MCP960X.ThermoCoupleType thermoCoupleType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution adcMeasurementResolution)
        {
            MCP960X mCP960X = GetChipByThermoCoupleUnit(unit);
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                mCP960X.GetConfig(out thermoCoupleType, out filterCoefficient, out adcMeasurementResolution);
                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// tempType defaults to Hot, so a caller that passes only unit and temperature gets that
        /// reading type from the chip.
        /// </summary>
        public void GetTemperature(ThermoCoupleUnit unit, out Int16 temperature, MCP960X.TemperatureType tempType = MCP960X.TemperatureType.Hot)
        {
            MCP960X mCP960X = GetChipByThermoCoupleUnit(unit);
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();
                mCP960X.GetTemperature(out temperature, tempType);
                i2CPath.Leave();

            }
            finally
            {
                i2CModule.Release();
            }
        }

        public MCP960X GetChipByThermoCoupleUnit(ThermoCoupleUnit unit)
        {
            switch (unit)
            {
                case ThermoCoupleUnit.Unit_0:
                    return this.mCP960X_0;
                case ThermoCoupleUnit.Unit_1:
                    return this.mCP960X_1;
                case ThermoCoupleUnit.Unit_2:
                    return this.mCP960X_2;
                case ThermoCoupleUnit.Unit_3:
                    return this.mCP960X_3;
                // Any value outside the four named units returns null. Each caller then fails on
                // the chip call inside its try, after Acquire, and finally still releases the
                // module.
                default:
                    return null;
            }
        }
    }
}
