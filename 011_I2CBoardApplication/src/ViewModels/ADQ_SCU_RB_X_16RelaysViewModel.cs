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
                case ADQ_31_RB_X.RelayRB.R00:
                    // The array is passed in ascending order, so the model receives the relays in
                    // that order, here Relay_1_Start at index 0 up to Relay_16_Start at index 15.
                    ADQ_SCU_RB_X_16RelayModel = new ADQ_SCU_RB_X_16RelayModel(mainModel, aDQ_31_RB_X, new[]
                    {
                        ADQ_31_RB_X.RelayRB.R00,
                        ADQ_31_RB_X.RelayRB.R01,
                        ADQ_31_RB_X.RelayRB.R02,
                        ADQ_31_RB_X.RelayRB.R03,
                        ADQ_31_RB_X.RelayRB.R04,
                        ADQ_31_RB_X.RelayRB.R05,
                        ADQ_31_RB_X.RelayRB.R06,
                        ADQ_31_RB_X.RelayRB.R07,
                        ADQ_31_RB_X.RelayRB.R08,
                        ADQ_31_RB_X.RelayRB.R09,
                        ADQ_31_RB_X.RelayRB.R10,
                        ADQ_31_RB_X.RelayRB.R11,
                        ADQ_31_RB_X.RelayRB.R12,
                        ADQ_31_RB_X.RelayRB.R13,
                        ADQ_31_RB_X.RelayRB.R14,
                        ADQ_31_RB_X.RelayRB.R15
                    });
                    break;
                case ADQ_31_RB_X.RelayRB.R16:
                    // Second block. Index 0 is Relay_17_Start and index 15 is Relay_32_Start.
                    ADQ_SCU_RB_X_16RelayModel = new ADQ_SCU_RB_X_16RelayModel(mainModel, aDQ_31_RB_X, new[]
                    {
                        ADQ_31_RB_X.RelayRB.R16,
                        ADQ_31_RB_X.RelayRB.R17,
                        ADQ_31_RB_X.RelayRB.R18,
                        ADQ_31_RB_X.RelayRB.R19,
                        ADQ_31_RB_X.RelayRB.R20,
                        ADQ_31_RB_X.RelayRB.R21,
                        ADQ_31_RB_X.RelayRB.R22,
                        ADQ_31_RB_X.RelayRB.R23,
                        ADQ_31_RB_X.RelayRB.R24,
                        ADQ_31_RB_X.RelayRB.R25,
                        ADQ_31_RB_X.RelayRB.R26,
                        ADQ_31_RB_X.RelayRB.R27,
                        ADQ_31_RB_X.RelayRB.R28,
                        ADQ_31_RB_X.RelayRB.R29,
                        ADQ_31_RB_X.RelayRB.R30,
                        ADQ_31_RB_X.RelayRB.R31,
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
