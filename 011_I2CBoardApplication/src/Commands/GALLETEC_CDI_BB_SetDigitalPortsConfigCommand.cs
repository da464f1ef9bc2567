/*
 * Sets the direction and output structure of one DUT's DIO port on the card from a string
 * parameter, and runs only while the main model is idle. The accepted strings are the names of the
 * DigitalPortConfiguration values Input, OutputSink and OutputSource. DO is accepted but does
 * nothing, and other port types throw.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Configures the respective digital port (like config, input, etc.).
    /// </summary>
    internal class GALLETEC_CDI_BB_SetDigitalPortsConfigCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;
        private readonly GlobalEnums.DigitalPortType digitalPortType;
        private readonly ADQ_CDI_BB.DUT dut;

        public GALLETEC_CDI_BB_SetDigitalPortsConfigCommand(MainModel mainModel, ADQ_CDI_BB galleTec_CDI_BB, GlobalEnums.DigitalPortType digitalPortType, ADQ_CDI_BB.DUT dut)
        {
            this.mainModel = mainModel;
            this.galleTec_CDI_BB = galleTec_CDI_BB;
            this.digitalPortType = digitalPortType;
            this.dut = dut;
        }

        /// <inheritdoc/>
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            // This is null when the parameter is not a string. The inner switch then falls to its
            // default, and nothing is written.
            var digitalPortConfiguration = parameter as string;

            switch (this.digitalPortType)
            {
                case GlobalEnums.DigitalPortType.DO:
                    // DO is accepted, but no configuration is sent.
                    break;
                case GlobalEnums.DigitalPortType.DIO:
                    switch (digitalPortConfiguration)
                    {
                        case "Input":
                            // Input is sent with the DoNothing structure value, while both output
                            // cases send Output together with Sink or Source.
                            this.galleTec_CDI_BB.SetConfigDigitalPort(this.dut, PCA9698.OutConfig.Input, PCA9698.OutStructureConfig.DoNothing);
                            break;
                        case "OutputSink":
                            this.galleTec_CDI_BB.SetConfigDigitalPort(this.dut, PCA9698.OutConfig.Output, PCA9698.OutStructureConfig.Sink);
                            break;
                        case "OutputSource":
                            this.galleTec_CDI_BB.SetConfigDigitalPort(this.dut, PCA9698.OutConfig.Output, PCA9698.OutStructureConfig.Source);
                            break;
                        // Unknown strings are ignored without an error, unlike unsupported port
                        // types, which throw below.
                        default:
                            break;
                    }
                    break;
                default:
                    // DI and any other type throw before any card call is made.
                    throw new NotSupportedException(string.Format("The Port '{0}' is a input port which can not be configured !", parameter));
            }
        }
    }
}
