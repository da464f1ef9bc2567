/*
 * Reads the bus voltage and the differential voltage of one INA chip on the TCU board, using the
 * model's selected profile, and stores them in the INA model. Both reads finish before either
 * model value changes, so a failure leaves both old values in place. Errors are reported with the
 * full exception text, stack trace included.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands
{
    public class ADQ_CDI_TCU_INAReadCommand : Command
    {
        private readonly ADQ_CDI_TCU.INAChip inaChip;
        private readonly MainModel mainModel;
        private readonly INAModel model;
        private readonly ADQ_CDI_TCU tcu;

        public ADQ_CDI_TCU_INAReadCommand(
            ADQ_CDI_TCU.INAChip inaChip,
            MainModel mainModel, 
            INAModel model, 
            ADQ_CDI_TCU tcu)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.tcu = tcu;
            this.inaChip = inaChip;
        }

        public override bool CanExecute(object parameter)
        {   return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                tcu.GetBusVoltage(inaChip, out double busValue, model.SelectedProfile);
                tcu.GetDiffVoltage(inaChip, out double shuntValue, model.SelectedProfile);
                model.BusValue = busValue;
                model.ShuntValue = shuntValue;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
