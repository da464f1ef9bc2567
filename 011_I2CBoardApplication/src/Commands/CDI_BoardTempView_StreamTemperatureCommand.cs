/*
 * Reads the board temperature from the LM75A chip held by the board-temperature model and writes
 * it to the model as text with one decimal. The read repeats while the model's Stream flag is
 * true. Execute measures first, then waits the model's idle time, then checks Stream, so at least
 * one reading is taken even when Stream is already false.
 */
using System.Threading.Tasks;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_BoardTempView_StreamTemperatureCommand : Command
    {
        private MainModel mainModel { get; set; }
        private CDI_BoardTempModel cDI_BoardTempModel { get; set; }


        public CDI_BoardTempView_StreamTemperatureCommand(MainModel mainModel, CDI_BoardTempModel cDI_BoardTempModel)
        {
            this.mainModel = mainModel;
            this.cDI_BoardTempModel = cDI_BoardTempModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <summary>
        /// Brackets the chip read with EnterPath and LeavePath. The finally block runs LeavePath
        /// even when GetTemperature throws, and the exception then reaches Execute. The returned
        /// value is always 1.
        /// </summary>
        private async Task<int> measure()
        {
            cDI_BoardTempModel.EnterPath();
            try
            {
                cDI_BoardTempModel.ChipLM75A.GetTemperature(out double ret);
                // Example: a reading of 23.46 is shown as "23.5".
                cDI_BoardTempModel.Temp = ret.ToString("0.0");
            }
            finally
            {
                cDI_BoardTempModel.LeavePath();
            }
            return 1;
        }

        async public override void Execute(object parameter)
        {
            try
            {
                do
                {
                    await measure();
                    await Task.Delay(cDI_BoardTempModel.MILLISECONDS_IDLE_TIME);
                } while (cDI_BoardTempModel.Stream);
            }
            catch (System.Exception ex)
            {
                // Any exception from a read or a delay ends the loop. Its message is added to the
                // main model's info output.
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
