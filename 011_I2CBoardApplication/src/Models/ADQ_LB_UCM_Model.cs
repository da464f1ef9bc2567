/*
 * Wraps one ADQ_LB_UCM card for the view. It holds the card, creates view models for UCM modules 0
 * to 3 and for an EXT1 module at slot 4, and mirrors the card's reference voltage. Setting URef
 * writes through to the card and then re-runs the get-ID command of each UCM module, so their
 * displayed data follows the new reference. The two info properties turn the card's
 * board-information lists into multi-line text.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_UCM_Model : NotifyPropertyChanged
    {
        public ADQ_LB_UCM ADQ_LB_UCM { get; private set; }
        public ADQ_LB_UCM_ModuleViewModel ADQ_LB_UCM_ModuleViewModel0 { get; }
        public ADQ_LB_UCM_ModuleViewModel ADQ_LB_UCM_ModuleViewModel1 { get; }
        public ADQ_LB_UCM_ModuleViewModel ADQ_LB_UCM_ModuleViewModel2 { get; }
        public ADQ_LB_UCM_ModuleViewModel ADQ_LB_UCM_ModuleViewModel3 { get; }
        public ADQ_LB_UCM_ModuleViewModel ADQ_LB_UCM_ModuleViewModel4 { get; }
        public ADQ_LB_EXT1_ModuleViewModel ADQ_LB_EXT1_ModuleViewModel { get; }

        /// <summary>
        /// The constructor seeds this backing field from the card. Writing the field directly there
        /// skips the setter's write to the card and its command runs.
        /// </summary>
        double uRef;
        public double URef
        {
            get => uRef;
            set
            {
                uRef = value;
                ADQ_LB_UCM.URef = value;

                // Only the four UCM module view models are in this list, so the EXT1 module view
                // model is not refreshed here. A module whose command reports it cannot execute is
                // skipped silently.
                foreach (var aDQ_LB_UCM_ModuleViewModel in aDQ_LB_UCM_ModuleViewModels)
                {
                    if (aDQ_LB_UCM_ModuleViewModel.ADQ_LB_UCM_GetIDCommand.CanExecute(null))
                    {
                        aDQ_LB_UCM_ModuleViewModel.ADQ_LB_UCM_GetIDCommand.Execute(null);
                    }
                }

                OnPropertyChanged(nameof(URef));
            }
        }

        // Infos
        public string ADQ_UCM_X_A_Info 
        { 
            get 
            { 
                // Each entry is followed by a newline, so two entries give two lines ending in a
                // line break and an empty list gives an empty string. The text is rebuilt on every
                // read and has no change notification.
                string info = string.Empty;
                foreach (var item in ADQ_LB_UCM.ADQ_UCM_X_A.BoardInformation)
                {
                    info += item + System.Environment.NewLine;
                }
                return info; 
            } 
        }
        public string ADQ_UCM_X_B_Info 
        { 
            get 
            { 
                string info = string.Empty;
                foreach (var item in ADQ_LB_UCM.ADQ_UCM_X_B.BoardInformation)
                {
                    info += item + System.Environment.NewLine;
                }
                return info; 
            } 
        }

        List<ADQ_LB_UCM_ModuleViewModel> aDQ_LB_UCM_ModuleViewModels = new List<ADQ_LB_UCM_ModuleViewModel>();
        public ADQ_LB_UCM_Model(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM)
        {
            ADQ_LB_UCM = aDQ_LB_UCM;
            uRef = aDQ_LB_UCM.URef;

            ADQ_LB_UCM_ModuleViewModel0 = new ADQ_LB_UCM_ModuleViewModel(mainModel, aDQ_LB_UCM, 0);
            aDQ_LB_UCM_ModuleViewModels.Add(ADQ_LB_UCM_ModuleViewModel0);

            ADQ_LB_UCM_ModuleViewModel1 = new ADQ_LB_UCM_ModuleViewModel(mainModel, aDQ_LB_UCM, 1);
            aDQ_LB_UCM_ModuleViewModels.Add(ADQ_LB_UCM_ModuleViewModel1);

            ADQ_LB_UCM_ModuleViewModel2 = new ADQ_LB_UCM_ModuleViewModel(mainModel, aDQ_LB_UCM, 2);
            aDQ_LB_UCM_ModuleViewModels.Add(ADQ_LB_UCM_ModuleViewModel2);

            ADQ_LB_UCM_ModuleViewModel3 = new ADQ_LB_UCM_ModuleViewModel(mainModel, aDQ_LB_UCM, 3);
            aDQ_LB_UCM_ModuleViewModels.Add(ADQ_LB_UCM_ModuleViewModel3);

            // Slot 4 goes to the EXT1 module, which is kept out of the list that the URef refresh
            // walks.
            ADQ_LB_EXT1_ModuleViewModel = new ADQ_LB_EXT1_ModuleViewModel(mainModel, aDQ_LB_UCM, 4);

        }
    }
}
