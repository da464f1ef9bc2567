/*
 * Reads the ADQ_4X card temperature into its model when executed, and logs any failure to the main
 * model's info log. Unlike the fan and alert commands, it does not check the main model's state.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class ADQ_4X_GetTemperatureCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_4X aDQ_4X;
        readonly ADQ_4X_Model aDQ_4X_Model;

        public ADQ_4X_GetTemperatureCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_Model aDQ_4X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_Model = aDQ_4X_Model;
        }

        public override void Execute(object parameter)
        {
            double result;

            try
            {
                // The model's Temperature is assigned only after a successful read, so a thrown
                // exception leaves the previous reading on screen.
                aDQ_4X.GetTemperature(out result);
                aDQ_4X_Model.Temperature = result;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

        /// <summary>
        /// Always executable, whatever MainModel.CurrentState is.
        /// </summary>
        public override bool CanExecute(object parameter) => true;
    }
}
