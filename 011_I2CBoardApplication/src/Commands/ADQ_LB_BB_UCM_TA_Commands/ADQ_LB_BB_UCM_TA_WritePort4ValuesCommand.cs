using PELRERIO.Cards;
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using System;

    internal class ADQ_LB_BB_UCM_TA_WritePort4ValuesCommand : Command
    {
        #region private fields

        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;
        private readonly ADQ_LB_BB_UCM_TA_Model model;

        #endregion private fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ADQ_LB_BB_UCM_TA_WritePort4ValuesCommand(MainModel mainModel, ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA, ADQ_LB_BB_UCM_TA_Model model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
            this.model = model;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. if the command does not require data to be passed,
        /// this object can be set to null.
        /// </param>
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_LB_BB_UCM_TA.SetOpenCollectorA(model.OpenCollectorA);
                aDQ_LB_BB_UCM_TA.SetOpenCollectorB(model.OpenCollectorB);
                aDQ_LB_BB_UCM_TA.SetLED1(model.LED1);
                aDQ_LB_BB_UCM_TA.SetLED2(model.LED2);
                aDQ_LB_BB_UCM_TA.ReadPorts(out bool[] port0, out bool[] port1, out bool[] port2, out bool[] port3, out bool[] port4);
                model.Port4Values = port4;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. if the command does not require data to be passed,
        /// this object can be set to null.
        /// </param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        #endregion Public methods
    }
}
