/*
 * Reads the bus voltage of one INA on the SCU TS board, chosen by the string command parameter,
 * and stores it in the board model. Parsing the parameter, the hardware read and the model update
 * all sit in one try block. Any failure is therefore written to the info log and leaves the stored
 * voltages unchanged.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_TS_Models;
using System;


namespace I2CBoardApplication.Commands.GALLETEC_SCU_TS_Commands
{
    class GALLETEC_SCU_TS_ReadINAVoltage : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_TS galleTec_SCU_TS;
        private readonly ADQ_SCU_TS_Model model;

        public GALLETEC_SCU_TS_ReadINAVoltage(MainModel mainModel, ADQ_SCU_TS galleTec_SCU_TS, ADQ_SCU_TS_Model model)
        {
            this.mainModel = mainModel;
            this.galleTec_SCU_TS = galleTec_SCU_TS;
            this.model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                ADQ_SCU_TS.INA_Selection ina_selection = ADQ_SCU_TS.INAFromString((string)parameter);

                galleTec_SCU_TS.ReadVoltage(ina_selection, out double voltage);

                // Only the 5V and 12V selections have a model property. For any other selection
                // the voltage is read and then dropped.
                if (ina_selection == ADQ_SCU_TS.INA_Selection.INA_5V)
                {
                    model.Voltage5V = voltage;
                }
                else if (ina_selection == ADQ_SCU_TS.INA_Selection.INA_12V)
                {
                    model.Voltage12V = voltage;
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
