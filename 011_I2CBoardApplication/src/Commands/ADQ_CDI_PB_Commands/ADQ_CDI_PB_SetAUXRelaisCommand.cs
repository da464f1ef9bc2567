/*
 * Toggles one of four AUX relays from the UI and writes the full relay state to the board. The
 * constructor reads the current relays and fills model.AUXRelais in reverse order, so index 0 is
 * Relay3 and index 3 is Relay0. Execute uses the same mapping when it builds the flags. If the
 * board write fails, the toggled entry is flipped back so the model matches the board again.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_SetAUXRelaisCommand : Command
    {
        private readonly ADQ_CDI_PB board;
        private readonly ADQ_CDI_PB_Model model;
        private readonly MainModel mainModel;

        public ADQ_CDI_PB_SetAUXRelaisCommand(
            ADQ_CDI_PB board, 
            ADQ_CDI_PB_Model model, 
            MainModel main_model)
        {
            this.board = board;
            this.model = model;
            this.mainModel = main_model;

            // lade initial die aktuelle einstellung
            board.GetRelays(out ADQ_CDI_PB.Relays relaysState);

            // The entries must stay in this order, because Execute relies on it.
            model.AUXRelais = new System.Collections.ObjectModel.ObservableCollection<bool>
            {
                relaysState.HasFlag(ADQ_CDI_PB.Relays.Relay3),
                relaysState.HasFlag(ADQ_CDI_PB.Relays.Relay2),
                relaysState.HasFlag(ADQ_CDI_PB.Relays.Relay1),
                relaysState.HasFlag(ADQ_CDI_PB.Relays.Relay0)
            };
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // The parameter is the relay index as a string, e.g. "1" for Relay2. A null parameter
            // does nothing, and a non-numeric string is skipped by TryParse.
            if (parameter == null) return; 

            if (int.TryParse((string)parameter, out int index))
            {
                // invertiere wert
                model.AUXRelais[index] = !model.AUXRelais[index];

                // erstelle enum
                ADQ_CDI_PB.Relays relaysState = ADQ_CDI_PB.Relays.NONE;
                // Example: AUXRelais = [true, false, false, true] gives Relay3 | Relay0.
                relaysState |= model.AUXRelais[0] ? ADQ_CDI_PB.Relays.Relay3 : ADQ_CDI_PB.Relays.NONE;
                relaysState |= model.AUXRelais[1] ? ADQ_CDI_PB.Relays.Relay2 : ADQ_CDI_PB.Relays.NONE;
                relaysState |= model.AUXRelais[2] ? ADQ_CDI_PB.Relays.Relay1 : ADQ_CDI_PB.Relays.NONE;
                relaysState |= model.AUXRelais[3] ? ADQ_CDI_PB.Relays.Relay0 : ADQ_CDI_PB.Relays.NONE;

                try
                {
                    // All four relays are sent together, built from every entry, not only the
                    // toggled one.
                    board.SetRelays(relaysState, GlobalEnums.Mode.OnExclusiv);
                }
                catch (Exception e)
                {
                    // Reverts the inversion so the UI shows the state the board still has.
                    model.AUXRelais[index] = !model.AUXRelais[index];
                    mainModel.AddInfo(ExceptionToString.Message(e));
                }
            }
        }
    }
}
