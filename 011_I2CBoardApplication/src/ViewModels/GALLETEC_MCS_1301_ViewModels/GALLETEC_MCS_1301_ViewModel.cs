/*
 * Binds one ADQ_MCS_1301_Link board to the view. A single ADQ_MCS_1301_Model, plus the DO and DI
 * byte models, is handed to the board commands, so the commands and the properties share that
 * state. Writes go out through the DO set command and the filter-time setter. Sync pulls the board
 * state back by running the DO and DI get commands, then the filter-time get command, then the
 * link-out command's own Sync, in that order.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_MCS_1301_Commands;
using I2CBoardApplication.Commands.MCS_1301_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;
using System.Windows;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.GALLETEC_MCS_1301_ViewModels
{
    class GALLETEC_MCS_1301_ViewModel : NotifyPropertyChanged, ISync
    {
        private ByteModel DIModel { get; set; }
        private ByteModel DOModel { get; set; }
                
        public ByteViewModel DIBitViewModel { get; private set; }
        public ByteViewModel DOBitViewModel { get; private set; }
        public ADQ_MCS_1301_Model Model { get; set; }        
        public ICommand OpenSignatureCommand { get; private set; }
        public ICommand SetDIFilterTimes { get; private set; }
        public ICommand GetDIFilterTimes { get; private set; }    

        public ADQ_MCS_1301_EnableLinkOutCommand EnableLinkOutCommand { get; private set; }

        /// <summary>
        /// The setter stores the new time in Model only when SetDIFilterTimes.CanExecute is true,
        /// but Execute is called in both cases. When CanExecute is false, Model keeps its previous
        /// FilterTime.
        /// </summary>
        public ADQ_MCS_1301_Link.DIFilterTime SelectedFilterTime
        {
            get { return Model.FilterTime; }
            set
            {
                if (SetDIFilterTimes.CanExecute(null))
                {
                    Model.FilterTime = value;
                }
                SetDIFilterTimes.Execute(null);
            }
        }

        public GALLETEC_MCS_1301_ViewModel(MainModel mainModel, ADQ_MCS_1301_Link board)
        {
            Model = new ADQ_MCS_1301_Model();

            DOModel = new ByteModel("DO")
            {
                ShowGetButton = true,
                EnableSelectVisibility = Visibility.Visible
            };

            // DI starts as eight false bits, each one Collapsed, with selection Hidden. Together
            // with the null set command passed below, this leaves DI with only a get command in
            // this view model.
            DIModel = new ByteModel("DI", null, new bool[8])
            {
                EnableSelectVisibility = Visibility.Hidden,
                ShowGetButton = true,
                BitVisibility = new Visibility[] { Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed }
            }; 


            DOBitViewModel = new ByteViewModel(DOModel, new ADQ_MCS_1301_SetDOCommand(board, Model, DOModel, mainModel), new ADQ_MCS_1301_GetDOCommand(board, Model, DOModel, mainModel));
            DIBitViewModel = new ByteViewModel(DIModel, null, new ADQ_MCS_1301_GetDICommand(board, Model, DIModel, mainModel));

            SetDIFilterTimes   = new ADQ_MCS_1301_SetDIFilterTimesCommand(board, Model, mainModel);
            GetDIFilterTimes   = new ADQ_MCS_1301_GetDIFilterTimesCommand(board, Model, mainModel);
            EnableLinkOutCommand = new ADQ_MCS_1301_EnableLinkOutCommand(mainModel, Model, board);

            // Reads board.FactorySignature once, here, so the product family string is fixed at
            // construction time. FactorySignature must be non-null at that point.
            OpenSignatureCommand   = new OpenSignatureCommand(mainModel, board, board.FactorySignature.StringProductFamily);
        }

        public void Sync()
        {
            DOBitViewModel.GetByteCommand?.Execute(null);
            DIBitViewModel.GetByteCommand?.Execute(null);
            GetDIFilterTimes.Execute(null);
            EnableLinkOutCommand.Sync();
        }
    }
}
