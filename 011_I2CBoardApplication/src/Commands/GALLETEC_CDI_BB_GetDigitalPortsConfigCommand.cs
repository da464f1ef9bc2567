/*
 * Reads back the direction and output structure of the DIO port of each of the four DUTs from the
 * card and stores them in the matching view models of the digital ports model. The port type is
 * fixed at construction and the command runs only while the main model is idle. For DIO it queries
 * Dut0 to Dut3 in turn and reduces each pair of PCA9698 settings to one DigitalPortConfiguration
 * value. DO is accepted but does nothing, and any other type throws.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Gets the config of all digital input/output ports. This will also update the GUI.
    /// </summary>
    public class GALLETEC_CDI_BB_GetDigitalPortsConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;
        private readonly ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel;
        /// <summary>
        /// Execute branches on this value, not on the command parameter.
        /// </summary>
        private readonly GlobalEnums.DigitalPortType digitalPortType;

        public GALLETEC_CDI_BB_GetDigitalPortsConfigCommand(MainModel mainModel, ADQ_CDI_BB galleTec_CDI_BB, ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel, GlobalEnums.DigitalPortType digitalPortType)
        {
            this.mainModel = mainModel;
            this.galleTec_CDI_BB = galleTec_CDI_BB;
            this.galleTec_CDI_BB_DigitalPortsModel = galleTec_CDI_BB_DigitalPortsModel;
            this.digitalPortType = digitalPortType;
        }

        /// <inheritdoc/>
        public override bool CanExecute(object parameter)
        {
            // Disables the command in every main model state other than Idle, such as Init.
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            switch (this.digitalPortType)
            {
                // DO is accepted, but nothing is read from the card and no model is changed.
                case GlobalEnums.DigitalPortType.DO:
                    break;
                case GlobalEnums.DigitalPortType.DIO:
                    // The out variables declared here are reused by the three calls that follow,
                    // so each mapping reads the values of the DUT just queried.
                    this.galleTec_CDI_BB.GetConfigDigitalPort(ADQ_CDI_BB.DUT.Dut0, out var outConfig, out var outStruConfig);
                    // Direction is checked first. Input maps to Input whatever the structure value
                    // is. Otherwise Sink maps to OutputSink, and every other structure value, not
                    // only Source, maps to OutputSource. For example, Output with Sink gives
                    // OutputSink, and Output with DoNothing gives OutputSource.
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut0ByteExtViewModel.ByteExtModel.PortConfiguration = outConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutConfig.Input ? GlobalEnums.DigitalPortConfiguration.Input :
                                                                                                               outStruConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig.Sink ? GlobalEnums.DigitalPortConfiguration.OutputSink :
                                                                                                               GlobalEnums.DigitalPortConfiguration.OutputSource;
                    this.galleTec_CDI_BB.GetConfigDigitalPort(ADQ_CDI_BB.DUT.Dut1, out outConfig, out outStruConfig);
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut1ByteExtViewModel.ByteExtModel.PortConfiguration = outConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutConfig.Input ? GlobalEnums.DigitalPortConfiguration.Input :
                                                                                                               outStruConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig.Sink ? GlobalEnums.DigitalPortConfiguration.OutputSink :
                                                                                                               GlobalEnums.DigitalPortConfiguration.OutputSource;
                    this.galleTec_CDI_BB.GetConfigDigitalPort(ADQ_CDI_BB.DUT.Dut2, out outConfig, out outStruConfig);
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut2ByteExtViewModel.ByteExtModel.PortConfiguration = outConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutConfig.Input ? GlobalEnums.DigitalPortConfiguration.Input :
                                                                                                               outStruConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig.Sink ? GlobalEnums.DigitalPortConfiguration.OutputSink :
                                                                                                               GlobalEnums.DigitalPortConfiguration.OutputSource;
                    this.galleTec_CDI_BB.GetConfigDigitalPort(ADQ_CDI_BB.DUT.Dut3, out outConfig, out outStruConfig);
                    this.galleTec_CDI_BB_DigitalPortsModel.DIODut3ByteExtViewModel.ByteExtModel.PortConfiguration = outConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutConfig.Input ? GlobalEnums.DigitalPortConfiguration.Input :
                                                                                                               outStruConfig == PELRERIO.Circuits.Chips.PCA9698.PCA9698.OutStructureConfig.Sink ? GlobalEnums.DigitalPortConfiguration.OutputSink :
                                                                                                               GlobalEnums.DigitalPortConfiguration.OutputSource;
                    break;
                default:
                    // DI and any other type end here before any card call. The message is built
                    // from the command parameter rather than from the port type.
                    throw new NotSupportedException(string.Format("The Port '{0}' is a input port which can not be configured !", parameter));
            }
        }
    }
}
