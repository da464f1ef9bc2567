/*
 * Builds the view model for an ADQ_61 board. The board is wrapped in an ADQ_61_Model, the digital
 * read and write commands act on that model, and only the signature command receives the board
 * directly. During construction, the DI read command and then the DO read command each run once,
 * guarded by CanExecute(null).
 */
using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.build_in_i2cdevices.MCP23x17;
using I2CBoardApplication.CPP_DLL;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_61_ViewModel
    {
        public ADQ_61_Model ADQ_61_Model { get; private set; }
        public ICommand OpenADQ_61_SignatureCommand { get; }
        public ICommand ADQ_61_ReadDICommand { get; }
        public ICommand ADQ_61_ReadDOCommand { get; }
        public ICommand ADQ_61_WriteDOCommand { get; }

        public ADQ_61_ViewModel(MainModel mainModel, ADQ_61 aDQ_61)
        {
            ADQ_61_Model = new ADQ_61_Model(aDQ_61);
            OpenADQ_61_SignatureCommand = new ADQ_61_OpenSignatureCommand(mainModel, aDQ_61);
            // These three commands share the single ADQ_61_Model instance, so a write and any
            // later reads go through the same model object.
            ADQ_61_ReadDICommand = new ADQ_61_ReadDICommand(mainModel, ADQ_61_Model);
            ADQ_61_ReadDOCommand = new ADQ_61_ReadDOCommand(mainModel, ADQ_61_Model);
            ADQ_61_WriteDOCommand = new ADQ_61_WriteDOCommand(mainModel, ADQ_61_Model);

            if(ADQ_61_ReadDICommand.CanExecute(null))
            {
                ADQ_61_ReadDICommand.Execute(null);
            }
            if (ADQ_61_ReadDOCommand.CanExecute(null))
            {
                ADQ_61_ReadDOCommand.Execute(null);
            }
        }
    }
}
