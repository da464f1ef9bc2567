using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;


namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_RelaysViewModel
    {
        /* PUBLIC PROPERTIES*/
        // The model to use with this view model
        public ADQ_CDI_BB_RelaysModel ADQ_CDI_BB_RelaysModel { get; private set; }

        // Specify associated commands that can be used
        public ICommand ADQ_CDI_BB_SetRelaysCommand { get; }

        public ADQ_CDI_BB_RelaysViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB_RelaysModel = new ADQ_CDI_BB_RelaysModel();
            ADQ_CDI_BB_SetRelaysCommand = new ADQ_CDI_BB_SetRelaysCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_RelaysModel);
            ADQ_CDI_BB_GetAllRelaysCommand getAllRelaysAtStartup = new ADQ_CDI_BB_GetAllRelaysCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_RelaysModel);

            // Call the get all relays command at startup
            if (getAllRelaysAtStartup.CanExecute(null))
            {
                getAllRelaysAtStartup.Execute(null);
            }
        }
    }
}
