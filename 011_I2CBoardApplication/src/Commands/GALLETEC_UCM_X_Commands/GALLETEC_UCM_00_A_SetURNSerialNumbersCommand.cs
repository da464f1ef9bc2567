/*
 * Writes the three port serial numbers currently held in the UCM 00 A sub-model back to the board.
 * They are packed into one StructADQUCM00A and sent in a single call. The validity flags filled in
 * by the matching get command are not part of the write. Errors are logged instead of thrown.
 */
using PELRERIO.Cards;
using static PELRERIO.Cards.Constants.Structures.ADQ_UCM_00_A;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;


namespace I2CBoardApplication.Commands.GALLETEC_UCM_X_Commands
{
    public class GALLETEC_UCM_00_A_SetURNSerialNumbersCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model galleTec_UCM_X_Model;
        private readonly ADQ_UCM_X galleTec_UCM_X;

        public GALLETEC_UCM_00_A_SetURNSerialNumbersCommand(MainModel mainModel, ADQ_UCM_X_Model galleTec_UCM_X_Model, ADQ_UCM_X galleTec_UCM_X)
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
                // The struct is built in full before SetURNSerialNumbers is called, so the board
                // receives all three numbers in one call. If reading the model throws, no call is
                // made.
                StructADQUCM00A structADQUCM00A = new StructADQUCM00A
                {
                    portTwoSerialNumber = galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.SNPortTwo,
                    portFourSerialNumber = galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.SNPortFour,
                    portEightSerialNumber = galleTec_UCM_X_Model.GALLETEC_UCM_00_A_Model.SNPortEight
                };
                galleTec_UCM_X.SetURNSerialNumbers(structADQUCM00A);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
