/*
 * Builds the view state for an ADQ_SCU_PB_50_Rev2 board: its model, a signature command and a
 * factory-calibration-date command that receives both the board and the model. The constructor
 * runs the calibration-date command once, only if CanExecute(null) allows, and only after the
 * model it is given exists.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class ADQ_SCU_PB_50_Rev2_ViewModel
    {
        public ADQ_SCU_PB_50_Rev2_Model ADQ_SCU_PB_50_Rev2_Model { get; private set; }
        public ICommand ADQ_SCU_PB_50_Rev2_OpenSignatureCommand { get; }
        public ICommand GetFactoryCalibrationDateCommand { get; private set; }

        public ADQ_SCU_PB_50_Rev2_ViewModel(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2)
        {
            ADQ_SCU_PB_50_Rev2_Model = new ADQ_SCU_PB_50_Rev2_Model(mainModel, aDQ_SCU_PB_50_Rev2);
            ADQ_SCU_PB_50_Rev2_OpenSignatureCommand = new ADQ_SCU_PB_50_Rev2_OpenSignatureCommand(mainModel, aDQ_SCU_PB_50_Rev2);
           
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_Model);


            if (GetFactoryCalibrationDateCommand.CanExecute(null))
            {
                GetFactoryCalibrationDateCommand.Execute(null);
            }
        }
    }
}
