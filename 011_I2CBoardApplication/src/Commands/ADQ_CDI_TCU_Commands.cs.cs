/*
 * Provides WPF commands that read ADQ_CDI_TCU hardware state into view models. They read a
 * multiplexer's selected channel, the bus and differential voltage of one named INA chip, and one
 * or all five ports of a forty-bit PCA9698 expander. One command loads an INA226 configuration
 * through the legacy TCU component. Every command is enabled only while MainModel.CurrentState is
 * Idle, and the read targets (multiplexer, chip, port) are fixed at construction. None of these
 * Execute methods catches exceptions, so a failed bus read or an unknown chip name ends the method
 * with its models not updated or only partly updated.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.LOOPBACK;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.Models;
using System;
using System.Globalization;
using System.Windows;
using Circuits = PELRERIO.Circuits;
using ADQ_CDI_TCU_Components = PELRERIO.Cards.ADQ_CDI_TCU_Components;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Reads which channel multiplexer MpxNr has selected and shows it in EightChannelSelect_Model.
    /// </summary>
    public class ADQ_CDI_TCU_GetSelectedChannelCommand : Command
    {
        private readonly MainModel mainModel;

        public ADQ_CDI_TCU.MultiplexerChip MpxNr { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        public EightChannelSelect_Model EightChannelSelect_Model { get; private set; }

        public ADQ_CDI_TCU_GetSelectedChannelCommand(MainModel mainModel, EightChannelSelect_Model model, ADQ_CDI_TCU tcu, ADQ_CDI_TCU.MultiplexerChip mpxNr)
        {
            this.mainModel = mainModel;
            MpxNr = mpxNr;
            EightChannelSelect_Model = model;
            ADQ_CDI_TCU = tcu;
        }
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            ADQ_CDI_TCU.GetFortyBitChipPort((ADQ_CDI_TCU.FortyBitChip)0, Circuits.Chips.PCA9698.PCA9698.Port.Port3, out byte byte3);
            ADQ_CDI_TCU.GetMultiplexerChannel(MpxNr, out int channel);

            // The int channel goes through uint into MpxChannels, so the shown channel is the enum
            // member whose value equals the returned number; for example, 3 selects the member
            // with value 3.
            EightChannelSelect_Model.Channel = (Views.MpxChannels)(uint)channel;
        }
    }

    /// <summary>
    /// Reads the bus and differential voltage of the INA chip named by model.StrHeader and shows
    /// both with four decimals.
    /// </summary>
    public class ADQ_CDI_TCU_GetSingleValueINACommand : Command
    {
        private readonly MainModel mainModel;

        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        public CDI_UBusUDiffModel model { get; private set; }

        public ADQ_CDI_TCU_GetSingleValueINACommand(MainModel mainModel, CDI_UBusUDiffModel model, ADQ_CDI_TCU aDQ_CDI_TCU)
        {
            this.mainModel = mainModel;
            ADQ_CDI_TCU = aDQ_CDI_TCU;
            this.model = model;
        }
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            ADQ_CDI_TCU.INAChip channel;
            double value = 0.0;
            // The header text picks the chip and must be exactly "U6" or "U10"; any other text,
            // including different casing, throws before any bus access.
            switch (model.StrHeader)
            {
                case "U6":
                    channel = ADQ_CDI_TCU.INAChip.U6;
                    break;
                case "U10":
                    channel = ADQ_CDI_TCU.INAChip.U10;
                    break;
                default:
                    throw new Exception("Unknown INA chip !");
            }
            // value is reused for both reads; if the second read throws, UBusValue is already
            // updated and UDiffValue keeps its old text.
            ADQ_CDI_TCU.GetBusVoltage(channel, out value, GlobalEnums.CalibrationId.MinusFivePercent);
            model.UBusValue = value.ToString("0.0000", CultureInfo.InvariantCulture);
            ADQ_CDI_TCU.GetDiffVoltage(channel, out value, GlobalEnums.CalibrationId.MinusFivePercent);
            model.UDiffValue = value.ToString("0.0000", CultureInfo.InvariantCulture);

        }
    }

    /// <summary>
    /// Reads one port, fixed at construction, of one forty-bit expander chip and stores the byte in
    /// the matching port view model.
    /// </summary>
    public class ADQ_CDI_TCU_GetPortCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly Circuits.Chips.PCA9698.PCA9698.Port port;

        public ADQ_CDI_TCU_40BitChipModel ADQ_CDI_TCU_40BitChipModel { get; private set; }
        public ADQ_CDI_TCU.FortyBitChip FortyBitChip { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }

        public ADQ_CDI_TCU_GetPortCommand(MainModel mainModel, ADQ_CDI_TCU_40BitChipModel aDQ_CDI_TCU_40BitChipModel, ADQ_CDI_TCU aDQ_CDI_TCU, ADQ_CDI_TCU.FortyBitChip fortyBitChip, Circuits.Chips.PCA9698.PCA9698.Port port)
        {
            this.mainModel = mainModel;
            ADQ_CDI_TCU_40BitChipModel = aDQ_CDI_TCU_40BitChipModel;
            FortyBitChip = fortyBitChip;
            ADQ_CDI_TCU = aDQ_CDI_TCU;
            this.port = port;
        }
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            ADQ_CDI_TCU.GetFortyBitChipPort(FortyBitChip, port, out byte value);
            // The chip is read before this switch, so a port outside Port0 to Port4 is still read
            // from the hardware, but its value is dropped.
            switch (port)
            {
                case Circuits.Chips.PCA9698.PCA9698.Port.Port0:
                    ADQ_CDI_TCU_40BitChipModel.Port0_ViewModel.ByteModel.ByteValue = value;
                    break;
                case Circuits.Chips.PCA9698.PCA9698.Port.Port1:
                    ADQ_CDI_TCU_40BitChipModel.Port1_ViewModel.ByteModel.ByteValue = value;
                    break;
                case Circuits.Chips.PCA9698.PCA9698.Port.Port2:
                    ADQ_CDI_TCU_40BitChipModel.Port2_ViewModel.ByteModel.ByteValue = value;
                    break;
                case Circuits.Chips.PCA9698.PCA9698.Port.Port3:
                    ADQ_CDI_TCU_40BitChipModel.Port3_ViewModel.ByteModel.ByteValue = value;
                    break;
                case Circuits.Chips.PCA9698.PCA9698.Port.Port4:
                    ADQ_CDI_TCU_40BitChipModel.Port4_ViewModel.ByteModel.ByteValue = value;
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Refreshes all five ports of one forty-bit expander chip in a single execution.
    /// </summary>
    public class ADQ_CDI_TCU_GetPortsCommand : Command
    {
        private MainModel mainModel;

        public ADQ_CDI_TCU_40BitChipModel ADQ_CDI_TCU_40BitChipModel { get; private set; }
        public ADQ_CDI_TCU.FortyBitChip FortyBitChip { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }

        public ADQ_CDI_TCU_GetPortsCommand(MainModel mainModel, ADQ_CDI_TCU_40BitChipModel aDQ_CDI_TCU_40BitChipModel, ADQ_CDI_TCU aDQ_CDI_TCU, ADQ_CDI_TCU.FortyBitChip fortyBitChip)
        {
            this.mainModel = mainModel;
            ADQ_CDI_TCU_40BitChipModel = aDQ_CDI_TCU_40BitChipModel;
            FortyBitChip = fortyBitChip;
            ADQ_CDI_TCU = aDQ_CDI_TCU;
        }
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            // Ports are read and stored one after another from Port0 to Port4. If a read throws,
            // the ports already read keep their new values and the rest keep their old ones.
            ADQ_CDI_TCU.GetFortyBitChipPort(FortyBitChip, Circuits.Chips.PCA9698.PCA9698.Port.Port0, out byte port0Value);
            ADQ_CDI_TCU_40BitChipModel.Port0_ViewModel.ByteModel.ByteValue = port0Value;
            ADQ_CDI_TCU.GetFortyBitChipPort(FortyBitChip, Circuits.Chips.PCA9698.PCA9698.Port.Port1, out byte port1Value);
            ADQ_CDI_TCU_40BitChipModel.Port1_ViewModel.ByteModel.ByteValue = port1Value;
            ADQ_CDI_TCU.GetFortyBitChipPort(FortyBitChip, Circuits.Chips.PCA9698.PCA9698.Port.Port2, out byte port2Value);
            ADQ_CDI_TCU_40BitChipModel.Port2_ViewModel.ByteModel.ByteValue = port2Value;
            ADQ_CDI_TCU.GetFortyBitChipPort(FortyBitChip, Circuits.Chips.PCA9698.PCA9698.Port.Port3, out byte port3Value);
            ADQ_CDI_TCU_40BitChipModel.Port3_ViewModel.ByteModel.ByteValue = port3Value;
            ADQ_CDI_TCU.GetFortyBitChipPort(FortyBitChip, Circuits.Chips.PCA9698.PCA9698.Port.Port4, out byte port4Value);
            ADQ_CDI_TCU_40BitChipModel.Port4_ViewModel.ByteModel.ByteValue = port4Value;
        }
    }

    /// <summary>
    /// Reads the averaging mode and conversion times of one INA chip through the legacy TCU
    /// component and shows them in the INA226 dialog model.
    /// </summary>
    public class ADQ_CDI_TCU_INA226GetConfigCommand : INA226GetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly ADQ_CDI_TCU.INAChip inaChip;
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_Components.ADQ_CDI_TCU_Legacy tcu;

        public ADQ_CDI_TCU_INA226GetConfigCommand(ADQ_CDI_TCU.INAChip inaChip, MainModel mainModel, ADQ_CDI_TCU_Components.ADQ_CDI_TCU_Legacy tcu, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.tcu = tcu;
            this.inaChip = inaChip;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            tcu.GetINAConfiguration(inaChip, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA226ConversionTime shuntConversionTime, out GlobalEnums.INA226ConversionTime busVoltageConversionTime);
            // SetView receives a disabled alert function and zero for the values that this read
            // does not return.
            SetView(averagingMode, shuntConversionTime, busVoltageConversionTime, INA226.AlertFunction.Disabled, 0);
        }
    }
}
