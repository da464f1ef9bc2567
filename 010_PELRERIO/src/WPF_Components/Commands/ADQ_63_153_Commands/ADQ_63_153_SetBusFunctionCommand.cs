/*
 * Applies the function chosen in the model to one bus of a card. Each instance is bound to a
 * single bus when it is constructed. Execute reads that bus's function from the model at the
 * moment it runs and passes it to Activate together with the model's SkipAcquire flag, reporting
 * any failure through mainModel.AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
    public class ADQ_63_153_SetBusFunctionCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_63_153_Model aDQ_63_153_Model;
        private readonly ADQ_63_153 aDQ_63_153;
        private readonly ADQ_63_153.BUS bus;

        public ADQ_63_153_SetBusFunctionCommand(MainModel mainModel, ADQ_63_153_Model aDQ_63_153_Model, ADQ_63_153 aDQ_63_153, ADQ_63_153.BUS bus)
        {
            this.mainModel = mainModel;
            this.aDQ_63_153_Model = aDQ_63_153_Model;
            this.aDQ_63_153 = aDQ_63_153;
            this.bus = bus;
        }

        public override bool CanExecute(object parameter)
        {
            // Disabled unless the main model is Idle, so it cannot run while the main open command
            // holds the Busy state.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_63_153.Activate(bus, GetFunction(bus), aDQ_63_153_Model.SkipAcquire);
            }
            catch(Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message (e)); 
            }
        }

        private ADQ_63_153.FUNCTION GetFunction(ADQ_63_153.BUS bus)
        {
            switch (bus)
            {
                case ADQ_63_153.BUS.Bus0:
                    return aDQ_63_153_Model.FunctionBus0;
                case ADQ_63_153.BUS.Bus1:
                    return aDQ_63_153_Model.FunctionBus1;
                case ADQ_63_153.BUS.Bus2:
                    return aDQ_63_153_Model.FunctionBus2;
                default:
                    // A bus value other than the three handled throws here; Execute catches the
                    // exception and reports it in the same way as a failed Activate.
                    throw new ArgumentException();
            }
        }
    }
}
