/*
 * Reads which function is active on each of the card's three buses and stores the three results in
 * the card model. Exceptions are not caught here.
 */
using PELRERIO.WPF_Components.Models;
using static PELRERIO.Cards.ADQ_63_153;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
    public class ADQ_63_153_GetFunctionsCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_63_153_Model aDQ_63_153_Model;

        public ADQ_63_153_GetFunctionsCommand(MainModel mainModel, ADQ_63_153_Model aDQ_63_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_63_153_Model = aDQ_63_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // SkipAcquire is passed through from the model. The returned array must have at least
            // three elements.
            aDQ_63_153_Model.ADQ_63_153.IsActivated(out FUNCTION[] data, aDQ_63_153_Model.SkipAcquire);
            // Index 0, 1 and 2 map to bus 0, 1 and 2.
            aDQ_63_153_Model.FunctionBus0 = data[0];
            aDQ_63_153_Model.FunctionBus1 = data[1];
            aDQ_63_153_Model.FunctionBus2 = data[2];
        }
    }
}
