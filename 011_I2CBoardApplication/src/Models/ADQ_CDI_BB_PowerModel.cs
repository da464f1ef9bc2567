/*
 * Sets up power streaming for the four DUT values of one ADQ_CDI_BB card. Each DUT gets its own
 * DutPowerModel, built from the card, its DUT value and the card's PathBaseBoard. Each DUT also
 * gets its own CDI_Power_StreamCommand over that model. A single CDI_Power_StopStreamingCommand,
 * built with this whole model, is shared by all four DutPowerViewModel instances.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_CDI_BB_PowerModel
    {
        public ADQ_CDI_BB ADQ_CDI_BB { get; private set; }


        #region Public properties

        public DutPowerViewModel DutPower_0_ViewModel { get; }
        public DutPowerViewModel DutPower_1_ViewModel { get; }
        public DutPowerViewModel DutPower_2_ViewModel { get; }
        public DutPowerViewModel DutPower_3_ViewModel { get; }

        #endregion


        #region Constructors

        public ADQ_CDI_BB_PowerModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB = aDQ_CDI_BB;

            // In ADQ_CDI_BB.DUT, the name refers to the nested DUT type of the card class. Where
            // ADQ_CDI_BB stands alone as an argument further down, it means the property, and C#
            // tells the two apart by context.
            DutPowerModel dutPowerModel0 = new DutPowerModel(aDQ_CDI_BB, ADQ_CDI_BB.DUT.Dut0, aDQ_CDI_BB.PathBaseBoard);
            DutPowerModel dutPowerModel1 = new DutPowerModel(aDQ_CDI_BB, ADQ_CDI_BB.DUT.Dut1, aDQ_CDI_BB.PathBaseBoard);
            DutPowerModel dutPowerModel2 = new DutPowerModel(aDQ_CDI_BB, ADQ_CDI_BB.DUT.Dut2, aDQ_CDI_BB.PathBaseBoard);
            DutPowerModel dutPowerModel3 = new DutPowerModel(aDQ_CDI_BB, ADQ_CDI_BB.DUT.Dut3, aDQ_CDI_BB.PathBaseBoard);

            // These calls pass the ADQ_CDI_BB property, not the parameter, so the assignment above
            // must stay before them. If it came later, each stream command would receive null.
            CDI_Power_StreamCommand cDI_Power_StreamCommand0 = new CDI_Power_StreamCommand(mainModel, dutPowerModel0, ADQ_CDI_BB);
            CDI_Power_StreamCommand cDI_Power_StreamCommand1 = new CDI_Power_StreamCommand(mainModel, dutPowerModel1, ADQ_CDI_BB);
            CDI_Power_StreamCommand cDI_Power_StreamCommand2 = new CDI_Power_StreamCommand(mainModel, dutPowerModel2, ADQ_CDI_BB);
            CDI_Power_StreamCommand cDI_Power_StreamCommand3 = new CDI_Power_StreamCommand(mainModel, dutPowerModel3, ADQ_CDI_BB);
            // One stop command serves all four view models and is given this rather than a single
            // DutPowerModel. It is built before the DutPower_N_ViewModel properties are assigned,
            // so those are still null when it receives this.
            CDI_Power_StopStreamingCommand cDI_Power_StopStreamingCommand = new CDI_Power_StopStreamingCommand(mainModel, this);

            DutPower_0_ViewModel = new DutPowerViewModel(mainModel, dutPowerModel0, cDI_Power_StreamCommand0, cDI_Power_StopStreamingCommand);
            DutPower_1_ViewModel = new DutPowerViewModel(mainModel, dutPowerModel1, cDI_Power_StreamCommand1, cDI_Power_StopStreamingCommand);
            DutPower_2_ViewModel = new DutPowerViewModel(mainModel, dutPowerModel2, cDI_Power_StreamCommand2, cDI_Power_StopStreamingCommand);
            DutPower_3_ViewModel = new DutPowerViewModel(mainModel, dutPowerModel3, cDI_Power_StreamCommand3, cDI_Power_StopStreamingCommand);
        }

        #endregion
    }
}
