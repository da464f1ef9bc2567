/*
 * Groups eight relay view models of one relay board, built from an eight-entry relay array, and
 * keeps them in a list for Synchronize. Synchronize reads a relay bit mask and opens each relay
 * whose bit is present and closes the rest. The eight properties expose the same objects
 * individually for binding.
 */
using PELRERIO;
using PELRERIO.Cards;
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;




namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_RB_X_8RelayModel
    {
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR0 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR1 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR2 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR3 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR4 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR5 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR6 { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR7 { get; }

        /// <summary>
        /// Same objects as R0 to R7, in array order; only view models added here take part in
        /// Synchronize.
        /// </summary>
        List<ADQ_SCU_RB_X_RelayViewModel> aDQ_SCU_RB_X_RelayViewModels = new List<ADQ_SCU_RB_X_RelayViewModel>();

        public ADQ_SCU_RB_X_8RelayModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_31_RB_X.RelayRB[] relayRBs)
        {

            // Validation happens before anything is built: a null array throws
            // ArgumentNullException, and any length other than 8 throws ArgumentException.
            if (relayRBs == null)
                throw new ArgumentNullException("relayRBs");
            if (relayRBs.Length != 8)
                throw new ArgumentException("relayRBs");

            // Entry i of the array becomes view model Ri, so the caller's array order fixes the
            // slot layout.
            ADQ_SCU_RB_X_RelayViewModelR0 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[0]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR0);

            ADQ_SCU_RB_X_RelayViewModelR1 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[1]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR1);

            ADQ_SCU_RB_X_RelayViewModelR2 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[2]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR2);

            ADQ_SCU_RB_X_RelayViewModelR3 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[3]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR3);

            ADQ_SCU_RB_X_RelayViewModelR4 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[4]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR4);

            ADQ_SCU_RB_X_RelayViewModelR5 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[5]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR5);

            ADQ_SCU_RB_X_RelayViewModelR6 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[6]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR6);

            ADQ_SCU_RB_X_RelayViewModelR7 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[7]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR7);
        }

        /// <summary>
        /// Bits for relays outside these eight are simply ignored, so the full board mask can be
        /// passed in.
        /// </summary>
        public void Synchronize(ADQ_31_RB_X.RelayRB relayRB)
        {
            for (int i = 0; i < aDQ_SCU_RB_X_RelayViewModels.Count; i++)
            {
                // A relay whose bits are all set in the mask becomes Open, otherwise Close. For a
                // group holding R16 to R23 and a mask of R17 | R5, only the view model for R17
                // opens, and R5 has no effect here.
                if (relayRB.HasFlag(aDQ_SCU_RB_X_RelayViewModels[i].ADQ_SCU_RB_X_RelayModel.Relay))
                {
                    aDQ_SCU_RB_X_RelayViewModels[i].ADQ_SCU_RB_X_RelayModel.Mode = GlobalEnums.Mode.On;
                }
                else
                {
                    aDQ_SCU_RB_X_RelayViewModels[i].ADQ_SCU_RB_X_RelayModel.Mode = GlobalEnums.Mode.Off;
                }
            }
        }
    }
}
