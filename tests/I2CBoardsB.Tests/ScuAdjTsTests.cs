/*
 * ADQ_SCU_ADJ (PCA9698 at 0x60 behind 0x71/1 -> 0x76/0): source polarity, sink, voltage, voltage
 * data and adjustment date. ADQ_SCU_TS (INA226 at 0x40/0x44 behind 0x71/1 -> 0x77/1): 5 V and
 * 12 V readings, INA current configuration.
 */
using PELRERIO.Cards;
using System;
using Xunit;
using static PELRERIO.Cards.ADQ_SCU_ADJ;
using static PELRERIO.Circuits.Chips.INA226.INA226;

namespace I2CBoardsB.Tests
{
    public class ScuAdjTsTests
    {
        [Fact]
        public void AdjSetsPolaritySinkAndVoltageOnItsExpander()
        {
            ADQ_SCU_ADJ adj = Assert.Single(Bus.Factory.ADQ_SCU_ADJs);
            adj.SetPolarity(POLARITY.Negative);
            adj.SetSink(SINKSTATE.On);
            adj.SetVoltage(VOLTAGE.Vref_3);
            Assert.Equal(0x8B, Bus.Peek("/71.1/76.0", 0x60, 0x09)[0]);   // port 1: sink, Vref_3, enable, polarity
            Assert.Equal(0x00, Bus.Peek("/71.1/76.0", 0x60, 0x19)[0]);   // port 1 is an output
            adj.GetPolarity(out POLARITY polarity);
            adj.GetSink(out SINKSTATE sink);
            adj.GetVoltage(out VOLTAGE voltage);
            Assert.Equal((POLARITY.Negative, SINKSTATE.On, VOLTAGE.Vref_3), (polarity, sink, voltage));

            adj.SetVoltage(VOLTAGE.Vref_1);
            adj.SetPolarity(POLARITY.Positive);
            adj.SetSink(SINKSTATE.Off);
            adj.GetVoltage(out voltage);
            adj.GetPolarity(out polarity);
            Assert.Equal((POLARITY.Positive, VOLTAGE.Vref_1), (polarity, voltage));
            Assert.Equal(0x00, Bus.Peek("/71.1/76.0", 0x60, 0x09)[0] & 0x83);
        }

        [Fact]
        public void AdjKeepsItsVoltageDataWithTheDate()
        {
            ADQ_SCU_ADJ adj = Assert.Single(Bus.Factory.ADQ_SCU_ADJs);
            double[] volts = { 0, 0.0111, 0.2581, 2.2203, 5.0004 };
            adj.SetVoltageData(volts);
            adj.GetVoltageData(out double[] back, out DateTime date);
            Assert.Equal(volts, back);
            Assert.Equal(DateTime.Today, date);
            adj.GetFactoryCalibrationDate(out DateTime factoryDate);
            Assert.Equal(DateTime.Today, factoryDate);
        }

        [Fact]
        public void TsReadsItsSuppliesAndKeepsTheINAConfiguration()
        {
            ADQ_SCU_TS ts = Assert.Single(Bus.Factory.ADQ_SCU_TSs);
            ts.ReadVoltage(ADQ_SCU_TS.INAFromString("5V"), out double v5);
            ts.ReadVoltage(ADQ_SCU_TS.INA_Selection.INA_12V, out double v12);
            Assert.Equal(5.02, v5, 3);
            Assert.Equal(12.05, v12, 3);
            Assert.Throws<ArgumentException>(() => ADQ_SCU_TS.INAFromString("24V"));

            ts.SetAdcCurrentConfig(ADQ_SCU_TS.INA_Selection.INA_12V, AveragingMode.A64, ConversionTime.CT588MicroSec, AlertFunction.SOL, 1500);
            ts.GetAdcCurrentConfig(ADQ_SCU_TS.INA_Selection.INA_12V, out AveragingMode avg, out ConversionTime ct, out AlertFunction alert, out double limit);
            Assert.Equal((AveragingMode.A64, ConversionTime.CT588MicroSec, AlertFunction.SOL), (avg, ct, alert));
            Assert.Equal(1500, limit, 0);
            ts.GetAdcCurrentConfig(ADQ_SCU_TS.INA_Selection.INA_5V, out avg, out _, out alert, out _);
            Assert.Equal((AveragingMode.A1, AlertFunction.None), (avg, alert));   // the other INA keeps its power-on state
        }
    }
}
