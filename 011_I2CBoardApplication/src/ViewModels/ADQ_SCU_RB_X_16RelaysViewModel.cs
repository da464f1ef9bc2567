/*
 * Builds a model covering 16 consecutive relays of an ADQ_31_RB_X board. The start relay selects
 * the block: Relay_1_Start gives relays 1 to 16 and Relay_17_Start gives relays 17 to 32. Any
 * other start relay aborts construction with an ArgumentException. The class has no Sync and no
 * commands of its own, so any refresh or switching must go through the model it exposes.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Models;

using System;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_RB_X_16RelaysViewModel
    {
        public ADQ_SCU_RB_X_16RelayModel ADQ_SCU_RB_X_16RelayModel { get; }

        public ADQ_SCU_RB_X_16RelaysViewModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_31_RB_X.RelayRB startRelay)
        {
            // Only the two block starts are accepted. A start such as Relay_5_Start is not turned
            // into a partial block and falls through to the default throw.
            switch (startRelay)
            {
                case ADQ_31_RB_X.RelayRB.Relay_1_Start:
                    // The array is passed in ascending order, so the model receives the relays in
                    // that order, here Relay_1_Start at index 0 up to Relay_16_Start at index 15.
                    ADQ_SCU_RB_X_16RelayModel = new ADQ_SCU_RB_X_16RelayModel(mainModel, aDQ_31_RB_X, new[]
                    {
                        ADQ_31_RB_X.RelayRB.Relay_1_Start,
                        ADQ_31_RB_X.RelayRB.Relay_2_Start,
                        ADQ_31_RB_X.RelayRB.Relay_3_Start,
                        ADQ_31_RB_X.RelayRB.Relay_4_Start,
                        ADQ_31_RB_X.RelayRB.Relay_5_Start,
                        ADQ_31_RB_X.RelayRB.Relay_6_Start,
                        ADQ_31_RB_X.RelayRB.Relay_7_Start,
                        ADQ_31_RB_X.RelayRB.Relay_8_Start,
                        ADQ_31_RB_X.RelayRB.Relay_9_Start,
                        ADQ_31_RB_X.RelayRB.Relay_10_Start,
                        ADQ_31_RB_X.RelayRB.Relay_11_Start,
                        ADQ_31_RB_X.RelayRB.Relay_12_Start,
                        ADQ_31_RB_X.RelayRB.Relay_13_Start,
                        ADQ_31_RB_X.RelayRB.Relay_14_Start,
                        ADQ_31_RB_X.RelayRB.Relay_15_Start,
                        ADQ_31_RB_X.RelayRB.Relay_16_Start
                    });
                    break;
                case ADQ_31_RB_X.RelayRB.Relay_17_Start:
                    // Second block. Index 0 is Relay_17_Start and index 15 is Relay_32_Start.
                    ADQ_SCU_RB_X_16RelayModel = new ADQ_SCU_RB_X_16RelayModel(mainModel, aDQ_31_RB_X, new[]
                    {
                        ADQ_31_RB_X.RelayRB.Relay_17_Start,
                        ADQ_31_RB_X.RelayRB.Relay_18_Start,
                        ADQ_31_RB_X.RelayRB.Relay_19_Start,
                        ADQ_31_RB_X.RelayRB.Relay_20_Start,
                        ADQ_31_RB_X.RelayRB.Relay_21_Start,
                        ADQ_31_RB_X.RelayRB.Relay_22_Start,
                        ADQ_31_RB_X.RelayRB.Relay_23_Start,
                        ADQ_31_RB_X.RelayRB.Relay_24_Start,
                        ADQ_31_RB_X.RelayRB.Relay_25_Start,
                        ADQ_31_RB_X.RelayRB.Relay_26_Start,
                        ADQ_31_RB_X.RelayRB.Relay_27_Start,
                        ADQ_31_RB_X.RelayRB.Relay_28_Start,
                        ADQ_31_RB_X.RelayRB.Relay_29_Start,
                        ADQ_31_RB_X.RelayRB.Relay_30_Start,
                        ADQ_31_RB_X.RelayRB.Relay_31_Start,
                        ADQ_31_RB_X.RelayRB.Relay_32_Start,
                    });
                    break;
                default:
                    // The message is just the parameter name as text. Because the throw happens in
                    // the constructor, no partly built view model ever reaches the caller.
                    throw new ArgumentException("startRelay");
            }
        }
    }
}
