/*
 * Wraps one ADQ_SCU_BB board for the UI as a model plus a fixed set of commands: one opens the
 * board signature, one resets, and four are named for copying calibration data between ADQ300, an
 * XML file and the SCU. The constructor builds the model first because the reset command takes
 * that model, while every other command gets the raw board object. Sync implements ISync by
 * handing the refresh to the model alone.
 */
using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;

using System.Diagnostics.CodeAnalysis;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_ViewModel : ISync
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
            // Built before any command, because the reset command on the next assignment needs
            // this instance and would otherwise receive null.
            ADQ_SCU_BB_Model = new ADQ_SCU_BB_Model(mainModel, aDQ_SCU_BB);

            ADQ_SCU_BB_OpenSignatureCommand = new ADQ_SCU_BB_OpenSignatureCommand(mainModel, aDQ_SCU_BB);

            // Only this command gets the model instead of the board object, so it works through
            // the same model instance the view binds to.
            ADQ_SCU_BB_ResetCommand = new ADQ_SCU_BB_ResetCommand(mainModel, ADQ_SCU_BB_Model);

            ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command = new ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command(mainModel, aDQ_SCU_BB);

            ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command = new ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command(mainModel, aDQ_SCU_BB);

            ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command = new ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command(mainModel, aDQ_SCU_BB);

            ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command = new ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command(mainModel, aDQ_SCU_BB);
        }

        /// <summary>
        /// Calls no command. The whole refresh is the model's Synchronize.
        /// </summary>
        public void Sync()
        {
            ADQ_SCU_BB_Model.Synchronize();
        }
    }
}
