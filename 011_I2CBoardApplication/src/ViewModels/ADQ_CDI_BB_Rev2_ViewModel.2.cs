/*
 * Builds, from one main model and one Rev.2 board object, the board's test model and
 * signature-opening command for the screen to bind to. Both are created once in the constructor
 * from the same two arguments, so they act on the same board.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    // ViewModel: Bridges the Model and View (XAML).
    //   - It holds the ADQ_CDI_BB_Rev2_Model object.
    //   - It does not perform actions itself.
    //     Instead, it exposes properties and commands that the View can bind to.
    //
    // In MVVM, the ViewModel never directly accesses the View. 
    //
    // Everything the View will use here must be defined as a public property of the ViewModel.
    public class ADQ_CDI_BB_Rev2_ViewModel
    {
        // The constructor requires a parameter that support Rev.2 cards.
        // The ViewModel just forwards that parameter to the Model and the Command.
        public ADQ_CDI_BB_Rev2_ViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2) 
        {
            ADQ_CDI_BB_Rev2_Model  = new ADQ_CDI_BB_Rev2_Model(mainModel, aDQ_CDI_BB_Rev2);
            OpenSignatureCommand = new ADQ_CDI_BB_Rev2_OpenSignatureCommand(mainModel, aDQ_CDI_BB_Rev2);
        }

        public ADQ_CDI_BB_Rev2_Model ADQ_CDI_BB_Rev2_Model { get; }

        /// <summary>
        /// Only the constructor sets it, so the command stays the same for the view model's
        /// lifetime.
        /// </summary>
        public ADQ_CDI_BB_Rev2_OpenSignatureCommand OpenSignatureCommand { get; private set; }
    }
}
