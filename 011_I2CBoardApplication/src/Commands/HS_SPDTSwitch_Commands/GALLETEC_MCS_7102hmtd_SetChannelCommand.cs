/*
 * Sets and reads back the position of the MCS 7102 hmtd SPDT switch, translating between the
 * view's port names and the hardware's sink names. Execute parses the command parameter into a
 * ViewSwitchPosition, maps it to a hardware SwitchPosition and writes it. It then updates the
 * model and tells the view model a switch happened. Sync does the reverse mapping, from the
 * position the hardware reports into the model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.HS_SPDTSwitch_Models;
using I2CBoardApplication.ViewModels.HS_SPDTSwitch_ViewModel;
using System;


namespace I2CBoardApplication.Commands.HS_SPDTSwitch_Commands
{
    public class GALLETEC_MCS_7102hmtd_SetChannelCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7102_Model model;
        private readonly ADQ_MCS_7102hmtd_Link mux;
        private readonly ADQ_MCS_7102_ViewModel vm;

        public GALLETEC_MCS_7102hmtd_SetChannelCommand(MainModel mainModel, ADQ_MCS_7102_Model model, ADQ_MCS_7102hmtd_Link mux, ADQ_MCS_7102_ViewModel vm)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.mux = mux;
            this.vm = vm;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {

            string posStr = (string)parameter;

            // The parameter should name a ViewSwitchPosition member. For example, "TO_PORT_1"
            // parses, while null or an unrecognised name fails here and only adds a message to the
            // info log.
            if (Enum.TryParse(posStr, out ADQ_MCS_7102_Model.ViewSwitchPosition setPos) == false)
            {
                mainModel.AddInfo($"INVALID Enum String: {posStr}");
                return;
            }

            try
            {
                // The hardware is written first. If the mapping or the write throws, neither the
                // model nor the view model is updated, so the display does not show a position
                // that was not applied.
                mux.SetSwitchPosition(ToHMTDPosition(setPos));
                this.model.SelectedChannel = setPos;
                vm.EmitSwitched();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        /// <summary>
        /// Any view value other than the two ports throws NotSupportedException, which Execute
        /// catches and logs before touching the model.
        /// </summary>
        private ADQ_MCS_7102hmtd_Link.SwitchPosition ToHMTDPosition(ADQ_MCS_7102_Model.ViewSwitchPosition pos)
        {
            switch (pos)
            {
                case ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_0:
                    return ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK0;
                case ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_1:
                    return ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK1;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// This is the inverse of ToHMTDPosition. An unmapped hardware position throws inside
        /// Sync's try block, so the model keeps its old channel.
        /// </summary>
        private ADQ_MCS_7102_Model.ViewSwitchPosition ToViewPosition(ADQ_MCS_7102hmtd_Link.SwitchPosition sp)
        {
            switch (sp)
            {
                case ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK0:
                    return ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_0;
                case ADQ_MCS_7102hmtd_Link.SwitchPosition.TO_SINK1:
                    return ADQ_MCS_7102_Model.ViewSwitchPosition.TO_PORT_1;
                default:
                    throw new NotSupportedException();
            }
        }

        public void Sync()
        {
            try
            {
                model.SelectedChannel = ToViewPosition(mux.GetSwitchPosition());
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }


}
