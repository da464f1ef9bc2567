/*
 * Drives an adjustable signal source behind an I2C muxer. Output voltage, polarity and sink are
 * bits on port 1 of a PCA9698 expander, and the calibration voltages with their date live in an
 * EEPROM record. The constructor appends the muxer to the path, takes the factory signature from
 * the supplied header list and configures port 1 as source outputs. Each port call takes the I2C
 * module lock, enters the path and selects muxer channel 1 again. It then does a read-modify-write
 * of the port, so the voltage, polarity and sink bits leave one another unchanged.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELRERIO.Cards
{
    public class ADQ_SCU_ADJ : I2CDevice
    {
        public enum POLARITY
        {
            [Description("+")]
            Positive = 0,
            [Description("-")]
            Negative = 1
        }

        public enum SINKSTATE
        {
            [Description("off")]
            Off = 0,
            [Description("on")]
            On = 1
        }

        /// <summary>
        /// The numeric values are bit positions on port 1. Vref_2 to Vref_5 set bits 2 to 5, while
        /// Vref_1 is selected by clearing bit 1.
        /// </summary>
        public enum VOLTAGE
        {
            [Description("0V")]
            Vref_1 = 1,
            [Description("11mV")]
            Vref_2 = 2,
            [Description("258mV")]
            Vref_3 = 3,
            [Description("2V22")]
            Vref_4 = 4,
            [Description("5V")]
            Vref_5 = 5,
            [Description("None")]
            None = 6
        }

        private readonly PELRERIO.Cards.Path.I2CPath i2CPath;
        private Eeprom eeprom;
        private PCA9546A pCA9546A;
        private PCA9698 pCA9698;

        public byte I2CAddress { get; private set; }
        /// <summary>
        /// Bit 7 of port 1 holds the sink state and bit 0 holds the polarity; the mask in
        /// SetVoltage keeps both bits.
        /// </summary>
        private int BIT_SINK = 7;
        private int BIT_POLARITY = 0;

        public ADQ_SCU_ADJ(II2CModule i2CModule, PELRERIO.Cards.Path.I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
        {
            DebugManager.Debug.InfoWriteLine("GALLETEC SCU ADJ constructor.", "Function call");
            I2CAddress = i2CAddressMuxer;

            this.i2CModule = i2CModule ?? throw new ArgumentNullException(nameof(i2CModule));
            // A null path is replaced by an empty one on the same module, so the muxer becomes the
            // only path element.
            if (i2CPath == null)
            {
                i2CPath = new PELRERIO.Cards.Path.I2CPath(i2CModule);
            }
            this.i2CPath = i2CPath;
            I2CPath = i2CPath;

            // The muxer element is added before any chip object is created, so every later Enter
            // reaches the expander and the EEPROM behind it.
            this.i2CPath.InsertLast(i2CAddressMuxer, 1, 0);
            this.data = data;
            // Only the first FactorySignature item is used; if there is none, the signature is not
            // assigned here.
            foreach (var d in this.data)
            {
                if (d.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)d).Signature;
                    break;
                }
            }

            this.i2CPath.Enter();
            pCA9546A = new PCA9546A(i2CModule, i2CAddressMuxer);
            pCA9546A.Set(0x01);
            pCA9698 = new PCA9698(i2CModule, 0x60);
            // Port 1 is set to output with source drive before any Set call writes to it.
            pCA9698.SetOutConfig(1, PCA9698.OutConfig.Output);
            pCA9698.SetOutStructureConfig(1, PCA9698.OutStructureConfig.Source);
            // The EEPROM receives the path, and ReadEeprom and WriteEeprom below take only the
            // module lock without entering the path themselves.
            eeprom = new Eeprom(i2CModule, 0x50, i2CPath);
            this.i2CPath.Leave();
            DebugManager.Debug.InfoWriteLine("GALLETEC SCU ADJ constructor.", "Function exit");
        }

        public void SetVoltage(VOLTAGE voltage)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                pCA9546A.Set(0x01);
                pCA9698.GetPort(1, out byte bits);
                // 0xC3 clears bits 2 to 5 and keeps polarity (bit 0) and sink (bit 7), and bit 1
                // is then set. For example, port 0x81 with Vref_3 gives 0x81, then 0x83, then
                // 0x8B.
                bits &= 0xC3;
                bits |= 0x02;
                // Vref_1 clears bit 1 again, which leaves bits 1 to 5 all low, and GetVoltage
                // reads that back as Vref_1.
                if (voltage == VOLTAGE.Vref_1)
                {
                    bits &= (byte)~(1 << (int)voltage);
                }
                else
                {
                    bits |= (byte)(1 << (int)voltage);
                }
                pCA9698.SetPort(1, bits);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetPolarity(POLARITY polarity)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                pCA9546A.Set(0x01);
                pCA9698.GetPort(1, out byte bits);
                // Positive clears bit 0 and Negative sets it; the other seven bits are written
                // back unchanged.
                bits = polarity == POLARITY.Positive ? (byte)(bits & (byte)~(1 << (BIT_POLARITY))) : (byte)(bits | (byte)(1 << (BIT_POLARITY)));
                pCA9698.SetPort(1, bits);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetSink(SINKSTATE sinkState)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                pCA9546A.Set(0x01);
                pCA9698.GetPort(1, out byte bits);
                // On sets bit 7 and Off clears it, keeping the voltage and polarity bits as read.
                if (sinkState == SINKSTATE.On)
                {
                    bits = (byte)(bits | (byte)(1 << (BIT_SINK)));
                }
                else
                {
                    bits = (byte)(bits & (byte)~(1 << (BIT_SINK)));
                }
                pCA9698.SetPort(1, bits);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetVoltage(out VOLTAGE voltage)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                pCA9546A.Set(0x01);
                pCA9698.GetPort(1, out byte bits);
                voltage = VOLTAGE.None;
                // Bit 1 low means Vref_1. Otherwise the lowest set bit among bits 2 to 5 decides,
                // and if none of them is set the result is None.
                if (!((bits & 0x02) == 0x02))
                {
                    voltage = VOLTAGE.Vref_1;
                }
                else if ((bits & 0x04) == 0x04)
                {
                    voltage = VOLTAGE.Vref_2;
                }
                else if ((bits & 0x08) == 0x08)
                {
                    voltage = VOLTAGE.Vref_3;
                }
                else if ((bits & 0x10) == 0x10)
                {
                    voltage = VOLTAGE.Vref_4;
                }
                else if ((bits & 0x20) == 0x20)
                {
                    voltage = VOLTAGE.Vref_5;
                }

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetPolarity(out POLARITY polarity)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                pCA9546A.Set(0x01);
                pCA9698.GetPort(1, out byte bits);
                // Bit 0 clear reads as Positive and bit 0 set reads as Negative, matching
                // SetPolarity.
                polarity = (bits & (byte)(1 << (BIT_POLARITY))) != (byte)(1 << (BIT_POLARITY)) ? POLARITY.Positive : POLARITY.Negative;

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetSink(out SINKSTATE sinkState)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                pCA9546A.Set(0x01);
                pCA9698.GetPort(1, out byte bits);
                sinkState = (bits & (byte)(1 << (BIT_SINK))) != (byte)(1 << (BIT_SINK)) ? SINKSTATE.Off : SINKSTATE.On;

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

        public void SetVoltageData(double[] voltageData)
        {
            ADQ_SCU_Voltages galletec_SCU_Voltages = new ADQ_SCU_Voltages();
            // The existing record is read and parsed first, so fields other than the voltages and
            // date are written back as they were. The default instance only supplies the number of
            // bytes to read.
            ReadEeprom(0x3FC1, galletec_SCU_Voltages.Header.size, out byte[] data);
            galletec_SCU_Voltages = new ADQ_SCU_Voltages(data);
            galletec_SCU_Voltages.Data.voltageData = voltageData;
            // Today's date is stored as an eight-character year-month-day string, the format that
            // GetVoltageData parses back.
            galletec_SCU_Voltages.Data.date = DateTime.Today.ToString("yyyyMMdd");
            WriteEeprom(0x3FC1, galletec_SCU_Voltages.GetBytes());
        }

        public void GetVoltageData(out double[] voltageData, out DateTime dt)
        {
            ADQ_SCU_Voltages galletec_SCU_Voltages = new ADQ_SCU_Voltages();
            ReadEeprom(0x3FC1, galletec_SCU_Voltages.Header.size, out byte[] data);
            galletec_SCU_Voltages = new ADQ_SCU_Voltages(data);
            voltageData = galletec_SCU_Voltages.Data.voltageData;
            try
            {
                // If the stored date can't be parsed, dt falls back to default(DateTime) instead
                // of the call failing, and the voltages are still returned.
                dt = Tools.calculateDateTimeFrom8CharDateString(galletec_SCU_Voltages.Data.date);
            }
            catch
            {
                dt = new DateTime();
            }
        }

        /// <summary>
        /// The factory calibration date is the date of the voltage record; the voltages read along
        /// with it are discarded.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            GetVoltageData(out double[] voltageData, out dt);
        }
    }
}
