/*
 * Binds the relay and digital port model of an ADQ_CDI_BB_Rev2 card to commands that set relays
 * and read all digital ports. The constructor builds the shared model and wires the set-relays
 * command to it. If CanExecute allows it, the constructor then runs the get-all-relays command
 * once against that same model.
 */
using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsViewModel
    {

        /* PUBLIC PROPERTIES*/
        // Public property indicating the model being used with this view model
        public ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel { get; private set; }

        // Specify commands that can be used
        public ICommand SetRelaysCommand { get; }
        public ICommand ReadAllDigitalPortsCommand { get; }
        


        public ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {

            ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel = new ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel(mainModel, aDQ_CDI_BB_Rev2);
            SetRelaysCommand = new ADQ_CDI_BB_Rev2_SetRelaysCommand(mainModel, aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel);
            // This command is held only in a local, so it runs at most once at startup and is not
            // exposed for later use.
            ADQ_CDI_BB_Rev2_GetAllRelaysCommand getAllRelaysAtStartup = new ADQ_CDI_BB_Rev2_GetAllRelaysCommand(mainModel, aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel);

            // Call the get all relays command at startup
            if (getAllRelaysAtStartup.CanExecute(null))
            {
                getAllRelaysAtStartup.Execute(null);
            }

            ReadAllDigitalPortsCommand = new ADQ_CDI_BB_Rev2_ReadAllDigitalPortsCommand(mainModel, aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel);
        }
    }
}
