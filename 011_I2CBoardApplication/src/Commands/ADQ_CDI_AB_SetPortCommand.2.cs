/*
 * Sends a channel group to input A or B of the AB card. The parameter is cast straight to a
 * ChannelGroup value, and the port select model's Input decides which input receives it. No model
 * is updated here.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_AB_SetPortCommand : Command
    {

        private MainModel mainModel;
        private ADQ_CDI_AB aDQ_CDI_AB;
        private PortSelect_Model portSelect_Model;

        public ADQ_CDI_AB_SetPortCommand(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB, PortSelect_Model portSelect_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
            this.portSelect_Model = portSelect_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            UInt16 p = 0;
            try
            {
                p = Convert.ToUInt16(parameter);
            }
            catch
            {
                // A parameter that cannot be converted becomes 7, which is then cast to
                // ChannelGroup like any other number.
                p = 7;
            }

            // Input values other than A or B send nothing to the card.
            switch (portSelect_Model.Input)
            {
                case ADQ_CDI_AB.DiffToSEInput.A:
                    // The number is cast directly, so the parameter must use ChannelGroup's
                    // numeric values.
                    aDQ_CDI_AB.SelectChannelGroup_ForInputA((ADQ_CDI_AB.ChannelGroup)p);
                    break;

                case ADQ_CDI_AB.DiffToSEInput.B:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputB((ADQ_CDI_AB.ChannelGroup)p);
                    break;
            }
        }

    }
}
