/*
 * Creates one relay view model for each of the six relays of an ADQ_SCU_PB_50 card and refreshes
 * them as a group. Every view model receives the main model, the card and the single RelayPB value
 * it handles. The property names place the six relays in a grid of two rows and three columns.
 * Sync walks the same six view models that the constructor creates.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Model of  ADQ_SCU_PB_50
    /// </summary>
    public class ADQ_SCU_PB_50_Model
    {
        public ADQ_SCU_PB_50 ADQ_SCU_PB_50 { get; private set; }

        public ADQ_SCU_PB_50_RelayINAViewModel ADQ_SCU_PB_50_RelayINAViewModelR0C0 { get; }
        public ADQ_SCU_PB_50_RelayINAViewModel ADQ_SCU_PB_50_RelayINAViewModelR0C1 { get; }
        public ADQ_SCU_PB_50_RelayINAViewModel ADQ_SCU_PB_50_RelayINAViewModelR0C2 { get; }
        public ADQ_SCU_PB_50_RelayINAViewModel ADQ_SCU_PB_50_RelayINAViewModelR1C0 { get; }
        public ADQ_SCU_PB_50_RelayINAViewModel ADQ_SCU_PB_50_RelayINAViewModelR1C1 { get; }
        public ADQ_SCU_PB_50_RelayINAViewModel ADQ_SCU_PB_50_RelayINAViewModelR1C2 { get; }

        /// <summary>
        /// ADQ_SCU_PB_50_Model
        /// </summary>
        public ADQ_SCU_PB_50_Model(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50)
        {
            ADQ_SCU_PB_50 = aDQ_SCU_PB_50;
            // Column 0 holds NCH, column 1 holds PCH and column 2 holds AUX. Row 0 holds the
            // relays numbered 1 and row 1 those numbered 2, so R1C1 is PCH2 and R0C2 is AUX1.
            ADQ_SCU_PB_50_RelayINAViewModelR0C0 = new ADQ_SCU_PB_50_RelayINAViewModel(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB.RUAux0);
            ADQ_SCU_PB_50_RelayINAViewModelR1C0 = new ADQ_SCU_PB_50_RelayINAViewModel(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB.RUAux1);
            ADQ_SCU_PB_50_RelayINAViewModelR0C1 = new ADQ_SCU_PB_50_RelayINAViewModel(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB.RUMain0);
            ADQ_SCU_PB_50_RelayINAViewModelR1C1 = new ADQ_SCU_PB_50_RelayINAViewModel(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB.RUMain1);
            ADQ_SCU_PB_50_RelayINAViewModelR0C2 = new ADQ_SCU_PB_50_RelayINAViewModel(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB.RUAux2);
            ADQ_SCU_PB_50_RelayINAViewModelR1C2 = new ADQ_SCU_PB_50_RelayINAViewModel(mainModel, aDQ_SCU_PB_50, ADQ_SCU_PB_50.RelayPB.RUAux3);
        }

        public void Sync()
        {
            // Sync runs column by column, doing row 0 before row 1 in each, which matches the
            // construction order above.
            ADQ_SCU_PB_50_RelayINAViewModelR0C0.Sync();
            ADQ_SCU_PB_50_RelayINAViewModelR1C0.Sync();
            ADQ_SCU_PB_50_RelayINAViewModelR0C1.Sync();
            ADQ_SCU_PB_50_RelayINAViewModelR1C1.Sync();
            ADQ_SCU_PB_50_RelayINAViewModelR0C2.Sync();
            ADQ_SCU_PB_50_RelayINAViewModelR1C2.Sync();
        }
    }
}
