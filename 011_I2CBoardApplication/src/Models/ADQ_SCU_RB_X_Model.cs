/*
 * Builds the relay group layout of one relay board from its board version and fans relay state
 * updates out to whichever groups exist. Versions V1 and V4 get two sixteen-relay groups, V2 and
 * V3 get a sixteen-relay group and an eight-relay group, and any other version is rejected.
 */
using PELRERIO;
using PELRERIO.Cards;
using System;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;


namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_RB_X_Model
    {
        /// <summary>
        /// Write-only: an assigned mask goes unchanged to every group that was created, and groups
        /// left null by the version switch are skipped. The eight-relay C0 group is never assigned
        /// in the constructor, so its check always fails.
        /// </summary>
        public ADQ_31_RB_X.RelayRB RelayRBs
        {
            set 
            {
                if(ADQ_SCU_RB_X_16RelaysViewModelC0 != null)
                    ADQ_SCU_RB_X_16RelaysViewModelC0.ADQ_SCU_RB_X_16RelayModel.Synchronize(value);
                if (ADQ_SCU_RB_X_16RelaysViewModelC1 != null)
                    ADQ_SCU_RB_X_16RelaysViewModelC1.ADQ_SCU_RB_X_16RelayModel.Synchronize(value);

                if (ADQ_SCU_RB_X_8RelaysViewModelC0 != null)
                    ADQ_SCU_RB_X_8RelaysViewModelC0.ADQ_SCU_RB_X_8RelayModel.Synchronize(value);
                if (ADQ_SCU_RB_X_8RelaysViewModelC1 != null)
                    ADQ_SCU_RB_X_8RelaysViewModelC1.ADQ_SCU_RB_X_8RelayModel.Synchronize(value);

            } 
        }


        public ADQ_SCU_RB_X_16RelaysViewModel ADQ_SCU_RB_X_16RelaysViewModelC0 { get; }
        public ADQ_SCU_RB_X_16RelaysViewModel ADQ_SCU_RB_X_16RelaysViewModelC1 { get; }

        public ADQ_SCU_RB_X_8RelaysViewModel ADQ_SCU_RB_X_8RelaysViewModelC0 { get; }
        public ADQ_SCU_RB_X_8RelaysViewModel ADQ_SCU_RB_X_8RelaysViewModelC1 { get; }

        public ADQ_SCU_RB_X_Model(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X)
        {
            switch (aDQ_31_RB_X.Version)
            {
                case ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountThirtyTwo:
                    ADQ_SCU_RB_X_16RelaysViewModelC0 = new ADQ_SCU_RB_X_16RelaysViewModel(mainModel, aDQ_31_RB_X, ADQ_31_RB_X.RelayRB.R00);
                    ADQ_SCU_RB_X_16RelaysViewModelC1 = new ADQ_SCU_RB_X_16RelaysViewModel(mainModel, aDQ_31_RB_X, ADQ_31_RB_X.RelayRB.R16);
                    break;

                case ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountSixteenAndEight:
                // V2 and V3 share a layout in which the second group holds eight relays. For these
                // versions C1 comes from the eight-relay type and the sixteen-relay C1 stays null.
                case ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountSixteenAndEightForSCU:
                    ADQ_SCU_RB_X_16RelaysViewModelC0 = new ADQ_SCU_RB_X_16RelaysViewModel(mainModel, aDQ_31_RB_X, ADQ_31_RB_X.RelayRB.R00);
                    ADQ_SCU_RB_X_8RelaysViewModelC1 = new ADQ_SCU_RB_X_8RelaysViewModel(mainModel, aDQ_31_RB_X, ADQ_31_RB_X.RelayRB.R16);
                    break;

                case ADQ_31_RB_X.Adq31RBXBoardVersion.RelayAmountUnknown:
                    ADQ_SCU_RB_X_16RelaysViewModelC0 = new ADQ_SCU_RB_X_16RelaysViewModel(mainModel, aDQ_31_RB_X, ADQ_31_RB_X.RelayRB.R00);
                    ADQ_SCU_RB_X_16RelaysViewModelC1 = new ADQ_SCU_RB_X_16RelaysViewModel(mainModel, aDQ_31_RB_X, ADQ_31_RB_X.RelayRB.R16);
                    break;

                default:
                    // An unlisted version throws here, so every constructed model has at least one
                    // relay group.
                    throw new NotSupportedException("Unknown version.");

            }
            
        }
        
    }
}
