using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Class ADQ_SCU_BB_SetHeadphoneRelayCommand.
    /// </summary>
    /// <seealso cref="PELRERIO.WPF_Components.Commands.Command" />
    public class ADQ_SCU_BB_SetHeadphoneRelayCommand : Command
    {
        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;
        /// <summary>
        /// The adq scu bb
        /// </summary>
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        /// <summary>
        /// The a dq scu bb headphone model
        /// </summary>
        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_SetHeadphoneRelayCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">a dq scu bb.</param>
        /// <param name="aDQ_SCU_BB_HeadphoneModel">a dq scu bb headphone model.</param>
        public ADQ_SCU_BB_SetHeadphoneRelayCommand(
            MainModel mainModel,
            ADQ_SCU_BB aDQ_SCU_BB,
            ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_HeadphoneModel = aDQ_SCU_BB_HeadphoneModel;
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        public override bool CanExecute(object parameter) =>
            mainModel.CurrentState == MainModel.State.Idle;

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetHeadphoneRelay(
                    aDQ_SCU_BB_HeadphoneModel.RelayValueLeft,
                    aDQ_SCU_BB_HeadphoneModel.RelayValueRight);
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(
                    ExceptionToString.Message(ex));
            }
        }
    }
}
