/*
 * Builds the bindable view models for one board card once, in the constructor, and exposes them
 * through get-only properties. Every command receives the same main model and card object, so all
 * reads and writes go through that single card instance. Each monitor or multiplexer model is
 * shared by its commands and its view model. State that one of them changes on the model is
 * therefore seen by the others.
 */
using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

using static PELRERIO.Cards.ADQ_CDI_TCU;
using static PELRERIO.Cards.ADQ_CDI_BB;

namespace I2CBoardApplication.Models
{
    public class ADQ_CDI_TCU_Model
    {
        private readonly MainModel mainModel;

        public ADQ_CDI_TCU_Model(MainModel mainModel, ADQ_CDI_TCU aDQ_CDI_TCU)
        {
            this.mainModel = mainModel;
            // Must stay before the commands below, which read this property rather than the
            // parameter; until it is set the property is null.
            ADQ_CDI_TCU = aDQ_CDI_TCU;

            // Both chip views share the card and differ only in the chip selector passed.
            ADQ_CDI_TCU_40BitChipViewModel_U4 = new ADQ_CDI_TCU_40BitChipViewModel(mainModel, aDQ_CDI_TCU, FortyBitChip.U4);
            ADQ_CDI_TCU_40BitChipViewModel_U1 = new ADQ_CDI_TCU_40BitChipViewModel(mainModel, aDQ_CDI_TCU, FortyBitChip.U1);

            // The monitor model starts with no DUT and 0, and takes the card's I2C path and a "U6"
            // label.
            CDI_UBusUDiffModel cDI_UBusUDiffModel_U6 = new CDI_UBusUDiffModel(DUT.NONE_NO_DUT, 0, aDQ_CDI_TCU.I2CPath, "U6");
            ICommand GetSingleValueCommand_U6 = new ADQ_CDI_TCU_GetSingleValueINACommand(mainModel, cDI_UBusUDiffModel_U6, ADQ_CDI_TCU);
            // The chip selector here must name the same part as the model's label, or the popup
            // configures a different monitor than the view shows.
            ICommand OpenConfigPopupCommand_U6 = new ADQ_CDI_TCU_OpenConfigPopupINACommand(mainModel, cDI_UBusUDiffModel_U6, aDQ_CDI_TCU, INAChip.U6_INA226_Voltage);
            CDI_UBusUDiffViewModel_U6 = new CDI_UBusUDiffViewModel(mainModel, cDI_UBusUDiffModel_U6, GetSingleValueCommand_U6, OpenConfigPopupCommand_U6);

            CDI_UBusUDiffModel cDI_UBusUDiffModel_U10 = new CDI_UBusUDiffModel(DUT.NONE_NO_DUT, 0, aDQ_CDI_TCU.I2CPath, "U10");
            ICommand GetSingleValueCommand_U10 = new ADQ_CDI_TCU_GetSingleValueINACommand(mainModel, cDI_UBusUDiffModel_U10, ADQ_CDI_TCU);
            ICommand OpenConfigPopupCommand_10 = new ADQ_CDI_TCU_OpenConfigPopupINACommand(mainModel, cDI_UBusUDiffModel_U10, aDQ_CDI_TCU, INAChip.U10_INA226_Current);
            CDI_UBusUDiffViewModel_U10 = new CDI_UBusUDiffViewModel(mainModel, cDI_UBusUDiffModel_U10, GetSingleValueCommand_U10, OpenConfigPopupCommand_10);

            // Takes the multiplexer chip, its label and eight channel captions in order.
            EightChannelSelect_Model eightChannelSelect_Model_U3 = new EightChannelSelect_Model(MultiplexerChip.U3, "U3", "3 (MX1 1)", "4 (MX1 2)", "5 (MX1 3)", "6 (MX1 4)", "7 (MX1 5)", "8 (MX1 6)", "9 (MX1 7)", "10 (MX1 8)");
            // The select and read-back commands get the same model and chip as the model itself,
            // so both address one multiplexer.
            ICommand SelectChannelCommand_U3 = new ADQ_CDI_TCU_SelectChannelCommand(mainModel, eightChannelSelect_Model_U3, ADQ_CDI_TCU, MultiplexerChip.U3);
            ICommand GetSelectedChannelCommand_U3 = new ADQ_CDI_TCU_GetSelectedChannelCommand(mainModel, eightChannelSelect_Model_U3, ADQ_CDI_TCU, MultiplexerChip.U3);
            EightChannelSelect_ViewModel_1 = new EightChannelSelect_ViewModel(eightChannelSelect_Model_U3, SelectChannelCommand_U3, GetSelectedChannelCommand_U3);

            EightChannelSelect_Model eightChannelSelect_Model_U9 = new EightChannelSelect_Model(MultiplexerChip.U9, "U9", "11 (MX2 1)", "12 (IN B +)", "13 (MX2 3)", "14 (MX2 4)", "15 (MX2 5)", "16 (MX2 6)", "17 (MX2 7)", "18 (MX2 8)");
            ICommand SelectChannelCommand_U9 = new ADQ_CDI_TCU_SelectChannelCommand(mainModel, eightChannelSelect_Model_U9, ADQ_CDI_TCU, MultiplexerChip.U9);
            ICommand GetSelectedChannelCommand_U9 = new ADQ_CDI_TCU_GetSelectedChannelCommand(mainModel, eightChannelSelect_Model_U9, ADQ_CDI_TCU, MultiplexerChip.U9);
            EightChannelSelect_ViewModel_2 = new EightChannelSelect_ViewModel(eightChannelSelect_Model_U9, SelectChannelCommand_U9, GetSelectedChannelCommand_U9);
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }

        public ADQ_CDI_TCU_40BitChipViewModel ADQ_CDI_TCU_40BitChipViewModel_U1 { get; }
        public ADQ_CDI_TCU_40BitChipViewModel ADQ_CDI_TCU_40BitChipViewModel_U4 { get; }

        public CDI_UBusUDiffViewModel CDI_UBusUDiffViewModel_U6 { get; }
        public CDI_UBusUDiffViewModel CDI_UBusUDiffViewModel_U10 { get; }

        /// <summary>
        /// Numbered by position, not chip: _1 wraps U3 and _2 wraps U9.
        /// </summary>
        public EightChannelSelect_ViewModel EightChannelSelect_ViewModel_1 { get; }
        public EightChannelSelect_ViewModel EightChannelSelect_ViewModel_2 { get; }
    }
}
