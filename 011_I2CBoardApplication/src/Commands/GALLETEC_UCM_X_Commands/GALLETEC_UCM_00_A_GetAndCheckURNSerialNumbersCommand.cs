/*
 * Reads the serial numbers stored for ports two, four and eight of the UCM 00 A part, along with a
 * validity flag for each. It then copies all six values into the board's UCM 00 A sub-model for
 * display. The read is done in one board call before any model property is touched. A failure
 * therefore leaves every previous value in place and only adds a message to the info log.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands.GALLETEC_UCM_X_Commands
{
    public class GALLETEC_UCM_00_A_GetAndCheckURNSerialNumbersCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model galleTec_UCM_X_Model;
        private readonly ADQ_UCM_X galleTec_UCM_X;


        public GALLETEC_UCM_00_A_GetAndCheckURNSerialNumbersCommand(MainModel mainModel, ADQ_UCM_X_Model galleTec_UCM_X_Model, ADQ_UCM_X galleTec_UCM_X)
        {
            this.mainModel = mainModel;
            this.galleTec_UCM_X_Model = galleTec_UCM_X_Model;
            this.galleTec_UCM_X = galleTec_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Serial numbers are unsigned 64-bit values, and each comes with its own validity
                // flag, so one port can be valid while another is not.
                galleTec_UCM_X.GetAndCheckURNSerialNumbers(out ulong portTwoSerialNumber, out bool portTwoValid, out ulong portFourSerialNumber, out bool portFourValid, out ulong portEightSerialnNumber, out bool portEightValid);

                galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.SNPortTwo = portTwoSerialNumber;
                galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.SNPortFour = portFourSerialNumber;
                galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.SNPortEight = portEightSerialnNumber;

                galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.IsPortTwoValid = portTwoValid;
                galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.IsPortFourValid = portFourValid;
                galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.IsPortEightValid = portEightValid;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
