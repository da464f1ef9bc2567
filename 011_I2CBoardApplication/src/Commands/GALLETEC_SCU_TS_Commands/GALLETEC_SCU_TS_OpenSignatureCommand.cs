/*
 * Shows the SCU TS board's factory signature in a modal pop-up window. It wraps the board's
 * BoardInformation in a FactorySignatureModel with a fixed header and hands that to a view model
 * for the view. Like every other command in this set, it is enabled only while the main model is
 * Idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System.Windows;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using PELRERIO.Cards;


namespace I2CBoardApplication.Commands.GALLETEC_SCU_TS_Commands
{
    class GALLETEC_SCU_TS_OpenSignatureCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_TS galleTec_SCU_TS;

        public GALLETEC_SCU_TS_OpenSignatureCommand(MainModel mainModel, ADQ_SCU_TS galleTec_SCU_TS)
        {
            this.mainModel = mainModel;
            this.galleTec_SCU_TS = galleTec_SCU_TS;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            FactorySignatureModel model = new FactorySignatureModel(galleTec_SCU_TS.BoardInformation)
            {
                HeaderContent = "GALLETEC-SCU-TS"
            };

            Window window = new PopUpWindow()
            {
                Title = "Factory Signature",
                Content = new FactorySignatureView()
                {
                    DataContext = new FactorySignatureViewModel(model)

                }
            };
            // ShowDialog keeps Execute from returning until the user closes the signature window.
            window.ShowDialog();
        }
    }
}
