/*
 * Sets every output port of an ADQ_UCM_X board to one byte taken from the command parameter. Which
 * PCA9698 ports are written depends on the board's Version. For each port written, the port's
 * ByteViewModel is updated and SetPort sends the value to the device. The command is enabled only
 * while Idle, and device errors are logged through mainModel.AddInfo.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_SetAllPortsToValueCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;

        public ADQ_UCM_X_SetAllPortsToValueCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            byte value;
            try
            {
                // Any conversion failure falls back to 0. Examples: "170" gives 0xAA, "abc" throws
                // FormatException, and 300 throws OverflowException; both of those become 0.
                value = Convert.ToByte(parameter);
            }
            catch
            {
                value = 0;
            }

            try
            {
                // None of the cases has a default branch, so a Version value not listed here
                // changes neither the views nor the device.
                switch (aDQ_UCM_X_Model.ADQ_UCM_X.Version)
                {
                    // All five ports, Zero to Four, are outputs on this variant. All five
                    // displayed bytes are set first, then the five hardware writes follow.
                    case ADQ_UCM_X.AdqUCMXBoardVersion.FortyOutputs:

                        aDQ_UCM_X_Model.PortZeroByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortOneByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortTwoByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortFourByteViewModel.ByteModel.ByteValue = value;

                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Zero, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.One, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Two, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Three, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Four, value);
                        break;
                    // Only ports One, Two and Three are written, which is 24 bits. Ports Zero and
                    // Four are left alone.
                    case ADQ_UCM_X.AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:

                        aDQ_UCM_X_Model.PortOneByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortTwoByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue = value;

                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.One, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Two, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Three, value);
                        break;
                    // On this variant each port's direction is configurable, so the current
                    // configuration is read from the device before anything is written.
                    case ADQ_UCM_X.AdqUCMXBoardVersion.FortyIOs:
                        // A failure here jumps to the catch block before any port is touched.
                        aDQ_UCM_X_Model.ADQ_UCM_X.GetOutConfig(out PCA9698.OutConfig outConfigPort0,
                                                               out PCA9698.OutConfig outConfigPort1,
                                                               out PCA9698.OutConfig outConfigPort2,
                                                               out PCA9698.OutConfig outConfigPort3,
                                                               out PCA9698.OutConfig outConfigPort4);
                        // Each port is checked on its own. A port not configured as Output keeps
                        // both its displayed byte and its device value.
                        if (outConfigPort0 == PCA9698.OutConfig.Output)
                        {
                            aDQ_UCM_X_Model.PortZeroByteViewModel.ByteModel.ByteValue = value;
                            aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Zero, value);
                        }

                        if (outConfigPort1 == PCA9698.OutConfig.Output)
                        {
                            aDQ_UCM_X_Model.PortOneByteViewModel.ByteModel.ByteValue = value;
                            aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.One, value);
                        }

                        if (outConfigPort2 == PCA9698.OutConfig.Output)
                        {
                            aDQ_UCM_X_Model.PortTwoByteViewModel.ByteModel.ByteValue = value;
                            aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Two, value);
                        }

                        if (outConfigPort3 == PCA9698.OutConfig.Output)
                        {
                            aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue = value;
                            aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Three, value);
                        }

                        if (outConfigPort4 == PCA9698.OutConfig.Output)
                        {
                            aDQ_UCM_X_Model.PortFourByteViewModel.ByteModel.ByteValue = value;
                            aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Four, value);
                        }

                        break;
                    // Only ports Three and Four are written, which is 16 bits. Ports Zero, One and
                    // Two are left unchanged.
                    case ADQ_UCM_X.AdqUCMXBoardVersion.SixteenOutputsAndTwentyFourInputs:

                        aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.PortFourByteViewModel.ByteModel.ByteValue = value;
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Three, value);
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Four, value);
                        // Writes stop at the first SetPort that throws. Ports later in the
                        // sequence are then not written, and the error is logged below.
                        break;
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
