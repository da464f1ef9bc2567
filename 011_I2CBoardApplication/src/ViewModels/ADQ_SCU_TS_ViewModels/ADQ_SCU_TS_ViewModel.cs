/*
 * View model for an SCU TS card that creates one model and three commands for the view to bind.
 * The commands open the signature, open the INA configuration and read the INA voltage.
 */
using I2CBoardApplication.Commands.GALLETEC_SCU_TS_Commands;
using I2CBoardApplication.Interfaces;
using System.Windows.Input;
using I2CBoardApplication.Models.ADQ_SCU_TS_Models;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.ViewModels.ADQ_SCU_TS_ViewModels
{
    public class ADQ_SCU_TS_ViewModel: ISync
    {
        public ADQ_SCU_TS_Model ADQ_SCU_TS_Model { get; private set; }

        public ICommand GALLETEC_SCU_TS_OpenSignatureCommand { get; }
        public ICommand GALLETEC_SCU_TS_OpenINAConfigurationCommand { get; }
        public ICommand GALLETEC_SCU_TS_ReadINAVoltage { get; }

        private readonly ADQ_SCU_TS aDQ_SCU_TS;
        public ADQ_SCU_TS_ViewModel(MainModel mainModel, ADQ_SCU_TS aDQ_SCU_TS)
        {
            this.aDQ_SCU_TS = aDQ_SCU_TS;
            this.ADQ_SCU_TS_Model = new ADQ_SCU_TS_Model();
            this.GALLETEC_SCU_TS_OpenSignatureCommand = new GALLETEC_SCU_TS_OpenSignatureCommand(mainModel, aDQ_SCU_TS);
            this.GALLETEC_SCU_TS_OpenINAConfigurationCommand = new GALLETEC_SCU_TS_OpenINAConfigurationCommand(mainModel, aDQ_SCU_TS);
            // Of the three commands, only the voltage read receives ADQ_SCU_TS_Model, which is the
            // object the view binds to for results.
            this.GALLETEC_SCU_TS_ReadINAVoltage = new GALLETEC_SCU_TS_ReadINAVoltage(mainModel, aDQ_SCU_TS, ADQ_SCU_TS_Model);
        }

        public void Sync()
        {
            
        }
    }
}
