/*
 * Assembles the general view models for one ADQ_CDI_BB card: an LM75A block with three commands
 * and a DS1374 block with one command, all given the same MainModel and card.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_CDI_BB_GeneralModel
    {
        public ADQ_CDI_BB ADQ_CDI_BB { get; private set; }


        #region Public properties

        public LM75AViewModel LM75AViewModel { get; }
        public DS1374ViewModel DS1374ViewModel { get; }

        #endregion


        #region Constructors

        public ADQ_CDI_BB_GeneralModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB = aDQ_CDI_BB;

            // The same lM75AModel instance goes to the view model and to all three commands, so
            // anything the commands store in it is what the view model holds.
            LM75AModel lM75AModel = new LM75AModel();
            LM75AViewModel = new LM75AViewModel(lM75AModel,
                new ADQ_CDI_BB_GetLM75ACommand(mainModel, aDQ_CDI_BB, lM75AModel),
                new ADQ_CDI_BB_GetLM75ATemperatureCommand(mainModel, aDQ_CDI_BB, lM75AModel),
                new ADQ_CDI_BB_SetLM75ACommand(mainModel, aDQ_CDI_BB, lM75AModel));

            // dS1374Model is shared the same way, between its view model and
            // DS1374_StartStopCommand.
            DS1374Model dS1374Model = new DS1374Model();
            DS1374ViewModel = new DS1374ViewModel(dS1374Model,
                new DS1374_StartStopCommand(mainModel, aDQ_CDI_BB, dS1374Model));
        }

        #endregion
    }
}
