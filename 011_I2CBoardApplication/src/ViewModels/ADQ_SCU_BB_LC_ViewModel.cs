/*
 * Presents one ADQ_SCU_BB_LC board through a model, a signature command, and four calibration-copy
 * commands. These copy calibration data in both directions between an ADQ300 and the SCU board,
 * and between an ADQ300 and an XML file. The copy commands take only the main model and the board
 * and are not handed ADQ_SCU_BB_LC_Model. Sync delegates entirely to ADQ_SCU_BB_LC_Model.Sync.
 */
using System.Windows.Input;
using I2CBoardApplication.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.ViewModels
{
        public class ADQ_SCU_BB_LC_ViewModel : ISync
        {
            public ADQ_SCU_BB_LC_Model ADQ_SCU_BB_LC_Model { get; private set; }
            public ICommand OpenADQ_SCU_BB_LCSignatureCommand { get; }
            public ICommand CopyCalData_FromADQ300ToSCU_Command { get; }
            public ICommand CopyCalData_FromADQ300ToXmlFile_Command { get; }
            public ICommand CopyCalData_FromSCUToADQ300_Command { get; }
            public ICommand CopyCalData_FromXmlFileToADQ300_Command { get; }

            public ADQ_SCU_BB_LC_ViewModel(MainModel mainModel, ADQ_SCU_BB_LC aDQ_SCU_BB_LC)
            {
                ADQ_SCU_BB_LC_Model = new ADQ_SCU_BB_LC_Model(mainModel, aDQ_SCU_BB_LC);
                OpenADQ_SCU_BB_LCSignatureCommand = new ADQ_SCU_BB_LC_OpenSignatureCommand(mainModel, aDQ_SCU_BB_LC);
                CopyCalData_FromADQ300ToSCU_Command = new ADQ_SCU_BB_CopyCalData_FromADQ300ToSCU_Command(mainModel, aDQ_SCU_BB_LC);
                CopyCalData_FromADQ300ToXmlFile_Command = new ADQ_SCU_BB_CopyCalData_FromADQ300ToXmlFile_Command(mainModel, aDQ_SCU_BB_LC);
            CopyCalData_FromSCUToADQ300_Command = new ADQ_SCU_BB_CopyCalData_FromSCUToADQ300_Command(mainModel, aDQ_SCU_BB_LC);
            CopyCalData_FromXmlFileToADQ300_Command = new ADQ_SCU_BB_CopyCalData_FromXmlFileToADQ300_Command(mainModel, aDQ_SCU_BB_LC);
        }

            public void Sync()
            {
                // No commands run here; refreshing is left entirely to the model's own Sync.
                ADQ_SCU_BB_LC_Model.Sync();
            }
        }
}
