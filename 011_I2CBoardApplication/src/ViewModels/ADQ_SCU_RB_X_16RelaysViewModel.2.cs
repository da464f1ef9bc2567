/*
 * Builds a 16-relay model for an ADQ_31_RB_X board, with the block chosen by the relay that opens
 * it. U23 selects U23 through U38, and U39 selects U39 through U54, each listed in ascending
 * order. Any other start relay throws, so the model property is always set when construction
 * succeeds.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_RB_X_16RelaysViewModel
    {
        public ADQ_SCU_RB_X_16RelayModel ADQ_SCU_RB_X_16RelayModel { get; }

        public ADQ_SCU_RB_X_16RelaysViewModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_31_RB_X.RelayRB startRelay)
        {
            // For example, startRelay = U39 passes a 16-element array whose first entry is U39 and
            // last is U54. The model receives the full list, not just the start relay.
            switch(startRelay)
            {
                case ADQ_31_RB_X.RelayRB.U23:
                    ADQ_SCU_RB_X_16RelayModel = new ADQ_SCU_RB_X_16RelayModel(mainModel, aDQ_31_RB_X, new ADQ_31_RB_X.RelayRB[] { ADQ_31_RB_X.RelayRB.U23, ADQ_31_RB_X.RelayRB.U24, ADQ_31_RB_X.RelayRB.U25, ADQ_31_RB_X.RelayRB.U26, ADQ_31_RB_X.RelayRB.U27, ADQ_31_RB_X.RelayRB.U28, ADQ_31_RB_X.RelayRB.U29, ADQ_31_RB_X.RelayRB.U30, ADQ_31_RB_X.RelayRB.U31, ADQ_31_RB_X.RelayRB.U32, ADQ_31_RB_X.RelayRB.U33, ADQ_31_RB_X.RelayRB.U34, ADQ_31_RB_X.RelayRB.U35, ADQ_31_RB_X.RelayRB.U36, ADQ_31_RB_X.RelayRB.U37, ADQ_31_RB_X.RelayRB.U38 });
                    break;
                case ADQ_31_RB_X.RelayRB.U39:
                    ADQ_SCU_RB_X_16RelayModel = new ADQ_SCU_RB_X_16RelayModel(mainModel, aDQ_31_RB_X, new ADQ_31_RB_X.RelayRB[] { ADQ_31_RB_X.RelayRB.U39, ADQ_31_RB_X.RelayRB.U40, ADQ_31_RB_X.RelayRB.U41, ADQ_31_RB_X.RelayRB.U42, ADQ_31_RB_X.RelayRB.U43, ADQ_31_RB_X.RelayRB.U44, ADQ_31_RB_X.RelayRB.U45, ADQ_31_RB_X.RelayRB.U46, ADQ_31_RB_X.RelayRB.U47, ADQ_31_RB_X.RelayRB.U48, ADQ_31_RB_X.RelayRB.U49, ADQ_31_RB_X.RelayRB.U50, ADQ_31_RB_X.RelayRB.U51, ADQ_31_RB_X.RelayRB.U52, ADQ_31_RB_X.RelayRB.U53, ADQ_31_RB_X.RelayRB.U54 });
                    break;
                default: throw new ArgumentException(nameof(startRelay));
            }   
        }
    }
}
