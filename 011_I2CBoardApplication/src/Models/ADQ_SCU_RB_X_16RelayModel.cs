/*
 * Groups sixteen relay view models of one relay board, one per entry of the given relay array, and
 * also keeps them in a list in array order. Synchronize takes a bit mask of relay identifiers and
 * sets each view model's mode from whether its relay's bit is present. This lets a single mask
 * refresh the whole group. The sixteen properties expose the same objects individually for
 * binding.
 */
using PELRERIO;
using PELRERIO.Cards;
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System.Windows.Controls;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_RB_X_16RelayModel
    {
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR0   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR1   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR2   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR3   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR4   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR5   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR6   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR7   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR8   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR9   { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR10  { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR11  { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR12  { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR13  { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR14  { get; }
        public ADQ_SCU_RB_X_RelayViewModel ADQ_SCU_RB_X_RelayViewModelR15  { get; }

        /// <summary>
        /// Holds the same sixteen view models as R0 to R15, in the same order. Synchronize loops
        /// over this list, so a view model created but not added here would never be refreshed.
        /// </summary>
        List<ADQ_SCU_RB_X_RelayViewModel> aDQ_SCU_RB_X_RelayViewModels = new List<ADQ_SCU_RB_X_RelayViewModel>();
        
        public ADQ_SCU_RB_X_16RelayModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_31_RB_X.RelayRB[] relayRBs)
        {
                        
            // Both checks run before any view model is created. A null array throws
            // ArgumentNullException, and any length other than 16, including an empty array,
            // throws ArgumentException.
            if (relayRBs == null)
                throw new ArgumentNullException("relayRBs");
            if (relayRBs.Length != 16)
                throw new ArgumentException("relayRBs");

            // Entry i of relayRBs becomes view model Ri, so the order of the caller's array
            // decides which relay each slot shows.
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

            ADQ_SCU_RB_X_RelayViewModelR8 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[8]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR8);

            ADQ_SCU_RB_X_RelayViewModelR9 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[9]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR9);

            ADQ_SCU_RB_X_RelayViewModelR10 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[10]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR10);

            ADQ_SCU_RB_X_RelayViewModelR11 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[11]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR11);

            ADQ_SCU_RB_X_RelayViewModelR12 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[12]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR12);

            ADQ_SCU_RB_X_RelayViewModelR13 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[13]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR13);

            ADQ_SCU_RB_X_RelayViewModelR14 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[14]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR14);

            ADQ_SCU_RB_X_RelayViewModelR15 = new ADQ_SCU_RB_X_RelayViewModel(mainModel, aDQ_31_RB_X, relayRBs[15]);
            aDQ_SCU_RB_X_RelayViewModels.Add(ADQ_SCU_RB_X_RelayViewModelR15);
        }

        /// <summary>
        /// The mask may carry bits for relays outside this group. Each view model tests only its
        /// own relay, so the same mask can be given to several groups. Every view model's Mode is
        /// written on each call, even when it does not change.
        /// </summary>
        public void Synchronize(ADQ_31_RB_X.RelayRB relayRB)
        {
            for (int i = 0; i < aDQ_SCU_RB_X_RelayViewModels.Count; i++)
            {
                // HasFlag is true only when every bit of the view model's relay value is set in
                // the mask. A set bit maps to Open and a clear bit to Close. For example, if this
                // group holds R0 to R15 and the mask is R0 | R3, the view models for R0 and R3
                // become Open and the other fourteen Close.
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
