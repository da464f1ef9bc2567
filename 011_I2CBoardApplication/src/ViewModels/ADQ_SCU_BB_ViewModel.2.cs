/*
 * Builds the view state for one ADQ_SCU_BB board: a model plus a signature command, a reset
 * command and four calibration-copy commands. The copy commands cover ADQ300 to and from an XML
 * file and ADQ300 to and from the SCU. Nothing is executed during construction; each command waits
 * for the view.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_ViewModel
    {
        public ADQ_SCU_BB_Model ADQ_SCU_BB_Model { get; }
        public ICommand ADQ_SCU_BB_OpenSignatureCommand { get; }
        public ICommand ADQ_SCU_BB_ResetCommand { get; }
        public ICommand ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command { get; }
        public ICommand ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command { get; }
        public ICommand ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command { get; }
        public ICommand ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command { get; }

        public ADQ_SCU_BB_ViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB_Model = new ADQ_SCU_BB_Model(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_OpenSignatureCommand = new ADQ_SCU_BB_OpenSignatureCommand(mainModel, aDQ_SCU_BB);
            // Unlike its siblings, the reset command takes the view model's ADQ_SCU_BB_Model
            // instead of the board. This line therefore has to stay after the model is created, or
            // it would receive null.
            ADQ_SCU_BB_ResetCommand = new ADQ_SCU_BB_ResetCommand(mainModel, ADQ_SCU_BB_Model);
            ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command = new ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command = new ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command = new ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command(mainModel, aDQ_SCU_BB);
            ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command = new ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command(mainModel, aDQ_SCU_BB);
        }
    }
}
