/*
 * Switches one multiplexer chip of the ADQ_CDI_TCU board to the channel given as the command
 * parameter. The multiplexer and the board are fixed at construction, so each multiplexer needs
 * its own instance. Enabled only in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_SelectChannelCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        #endregion

        #region Properties
        public ADQ_CDI_TCU.MultiplexerChip MpxNr { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        public EightChannelSelect_Model EightChannelSelect_Model { get; private set; }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            int channelNr;
            try
            {
                // The parameter is converted to a number. For example, "3" gives channel 3 and a
                // null parameter gives 0. Text that is not a number, or a number out of Int16
                // range, throws and falls back to 8 below.
                channelNr = Convert.ToInt16(parameter);
            }
            catch (Exception)
            {
                channelNr = 8;
            }

            this.ADQ_CDI_TCU.SetMultiplexerChannel(MpxNr, channelNr);
        }
        #endregion

        #region Constructors
        public ADQ_CDI_TCU_SelectChannelCommand(MainModel mainModel, EightChannelSelect_Model model, ADQ_CDI_TCU tcu, ADQ_CDI_TCU.MultiplexerChip mpxNr)
        {
            this.mainModel = mainModel;
            MpxNr = mpxNr;
            EightChannelSelect_Model = model;
            ADQ_CDI_TCU = tcu;
        }
        #endregion
    }
}
