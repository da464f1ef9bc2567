/*
 * Reads the relay state of the BB card as one bit mask and copies sixteen relay flags, four for
 * each of four DUTs, into the relay model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_GetAllRelaysCommand : Command
    {

        #region Initialization

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private readonly ADQ_CDI_BB_RelaysModel aDQ_CDI_BB_RelaysModel;

        public ADQ_CDI_BB_GetAllRelaysCommand(
            MainModel mainModel,
            ADQ_CDI_BB aDQ_CDI_BB,
            ADQ_CDI_BB_RelaysModel aDQ_CDI_BB_RelaysModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.aDQ_CDI_BB_RelaysModel = aDQ_CDI_BB_RelaysModel;
        }

        #endregion



        #region Command stuff

        public override bool CanExecute(object parameter)
        {
            // Only while MainModel is Idle, so the read cannot start while a sweep has set Busy.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            ADQ_CDI_BB.Relay relay;
            aDQ_CDI_BB.GetRelays(out relay);
            // The Relay value is treated as a 32-bit mask. Only bits 16 to 31 are examined below;
            // the lower 16 are ignored. A test of the form (relays | mask) == relays is true
            // exactly when the mask bit is already set. DUT n, relay r uses bit 16 + 4n + r, so
            // 0x00050000 sets only Dut0Relay0 and Dut0Relay2.
            uint relays = (uint)relay;
            
            // dut0
            aDQ_CDI_BB_RelaysModel.Dut0Relay0 = ((relays | 0x00010000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut0Relay1 = ((relays | 0x00020000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut0Relay2 = ((relays | 0x00040000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut0Relay3 = ((relays | 0x00080000) == relays);


            // dut1
            aDQ_CDI_BB_RelaysModel.Dut1Relay0 = ((relays | 0x00100000) == relays);
            // DUT1 uses bits 20 to 23.
            aDQ_CDI_BB_RelaysModel.Dut1Relay1 = ((relays | 0x00200000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut1Relay2 = ((relays | 0x00400000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut1Relay3 = ((relays | 0x00800000) == relays);


            // dut2
            aDQ_CDI_BB_RelaysModel.Dut2Relay0 = ((relays | 0x01000000) == relays);
            // DUT2 uses bits 24 to 27.
            aDQ_CDI_BB_RelaysModel.Dut2Relay1 = ((relays | 0x02000000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut2Relay2 = ((relays | 0x04000000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut2Relay3 = ((relays | 0x08000000) == relays);


            // dut3
            aDQ_CDI_BB_RelaysModel.Dut3Relay0 = ((relays | 0x10000000) == relays);
            // DUT3 uses bits 28 to 31; 0x80000000 is the top bit of the uint.
            aDQ_CDI_BB_RelaysModel.Dut3Relay1 = ((relays | 0x20000000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut3Relay2 = ((relays | 0x40000000) == relays);
            aDQ_CDI_BB_RelaysModel.Dut3Relay3 = ((relays | 0x80000000) == relays);

        }

        #endregion


    }
}
