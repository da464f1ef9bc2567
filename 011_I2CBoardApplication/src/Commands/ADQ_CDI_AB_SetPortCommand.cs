/*
 * Switches the channel group of one differential-to-single-ended input on the board. The command
 * parameter is read as the group number, and the input chosen in the shared port selection model
 * decides whether the board's input A or input B routine receives it. The command is enabled only
 * while the main model is Idle.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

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
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {   
            UInt32 pc = 0;
            try
            {
                // A parameter that fails conversion, such as non-numeric text or a value above
                // 65535, throws and falls back to group value 7. A null parameter converts to 0
                // without throwing.
                pc = Convert.ToUInt16(parameter);
            }
            catch
            {
                pc = 7;
            }
            

            switch (portSelect_Model.Input)
            {

                case ADQ_CDI_AB.DiffToSEInput.A:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputA((ADQ_CDI_AB.ChannelGroup)pc);
                    break;

                case ADQ_CDI_AB.DiffToSEInput.B:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputB((ADQ_CDI_AB.ChannelGroup)pc);
                    break;

            }
        }


    }
}
