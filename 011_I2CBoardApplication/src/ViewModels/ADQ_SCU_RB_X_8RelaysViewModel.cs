/*
 * Builds a model of eight relays of an ADQ_31_RB_X board, taking only the odd-numbered relays
 * within a 16-relay block. Relay_1_Start gives relays 1, 3, 5 … 15, and Relay_17_Start gives
 * relays 17, 19 … 31. The even-numbered relays are never passed to this model. Any other start
 * relay throws an ArgumentException, and the class has no Sync or commands of its own.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Models;

using System;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_RB_X_8RelaysViewModel
    {
        public ADQ_SCU_RB_X_8RelayModel ADQ_SCU_RB_X_8RelayModel { get; }

        public ADQ_SCU_RB_X_8RelaysViewModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_31_RB_X.RelayRB startRelay)
        {
            switch (startRelay)
            {
                case ADQ_31_RB_X.RelayRB.R00:
                    // Steps by two, so the model's index 1 is Relay_3_Start and index 7 is
                    // Relay_15_Start.
                    ADQ_SCU_RB_X_8RelayModel = new ADQ_SCU_RB_X_8RelayModel(mainModel, aDQ_31_RB_X, new[]
                    {
                        ADQ_31_RB_X.RelayRB.R00,
                        ADQ_31_RB_X.RelayRB.R02,
                        ADQ_31_RB_X.RelayRB.R04,
                        ADQ_31_RB_X.RelayRB.R06,
                        ADQ_31_RB_X.RelayRB.R08,
                        ADQ_31_RB_X.RelayRB.R10,
                        ADQ_31_RB_X.RelayRB.R12,
                        ADQ_31_RB_X.RelayRB.R14,
                    });
                    break;
                case ADQ_31_RB_X.RelayRB.R16:
                    // Same stride in the upper block: index 0 is Relay_17_Start and index 7 is
                    // Relay_31_Start.
                    ADQ_SCU_RB_X_8RelayModel = new ADQ_SCU_RB_X_8RelayModel(mainModel, aDQ_31_RB_X, new[]
                    {
                         ADQ_31_RB_X.RelayRB.R16,
                         ADQ_31_RB_X.RelayRB.R18,
                         ADQ_31_RB_X.RelayRB.R20,
                         ADQ_31_RB_X.RelayRB.R22,
                         ADQ_31_RB_X.RelayRB.R24,
                         ADQ_31_RB_X.RelayRB.R26,
                         ADQ_31_RB_X.RelayRB.R28,
                         ADQ_31_RB_X.RelayRB.R30
                    });
                    break;
                default:
                    // Any start relay other than the two block starts ends construction here, so
                    // the model property is never left unset on a returned instance.
                    throw new ArgumentException("startRelay");
            }
        }
    }
}
