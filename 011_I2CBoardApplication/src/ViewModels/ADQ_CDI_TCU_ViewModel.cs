/*
 * Builds the view model for one ADQ_CDI_TCU board. It reads both multiplexer chips to fill the two
 * channel lists of a new model. It wires the mux selection, signature, reset and function commands
 * to that same board object. It then picks the INA configuration commands and an optional
 * extension view, depending on whether the board is an ADQ_CDI_TCU_1_3 or an ADQ_CDI_TCU_Legacy.
 * Every command shares the MainModel and board instance passed to the constructor. Sync refreshes
 * only the two mux commands and the function view model; it does not touch the INA view models.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.ADQ_CDI_TCU_Components;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands;
using I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels;
using I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels.tcu1_3.EXT;
using I2CBoardApplication.Views.ADQ_CDI_TCU_Views.TCU1_3.EXT;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace I2CBoardApplication.ViewModels
{
    /// <summary>
    /// "True" ViewModel that binds the view to the model, last resort for abstraction
    /// </summary>
    public class ADQ_CDI_TCU_ViewModel : ISync
    {
        /// <summary>
        /// Holds the two eight-entry channel lists filled in the constructor; both mux commands
        /// receive this same instance.
        /// </summary>
        public ADQ_CDI_TCU_Model Model { get; }

        /// <summary>
        /// Visible only while ExtensionView is null, so it shows for boards without an extension
        /// view; the getter derives the value from ExtensionView alone, so assigned values are not
        /// kept.
        /// </summary>
        public Visibility InvExtensionVisibility {
            get {
                if (ExtensionView is null)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }

            set { }
        }

        /// <summary>
        /// Set only for a 1.3 board whose Extension is EXT1, EXT2 or EXT3; it stays null for legacy
        /// boards and for any other extension.
        /// </summary>
        public UserControl ExtensionView { get; set; }

        public ADQ_CDI_TCU_OpenSignatureCommand OpenSignatureCommand { get; private set; }
        public ADQ_CDI_TCU_ResetCommand ResetCommand { get; private set; }

        public ADQ_CDI_TCU_SelectMuxChannelCommand SetINA0_MUX { get; set; }
        public ADQ_CDI_TCU_SelectMuxChannelCommand SetINA1_MUX { get; set; }

        public INAViewModel INA0_ViewModel { get; set; }
        public INAViewModel INA1_ViewModel { get; set; }

        public ADQ_CDI_TCU_CompactFunctionViewModel FunctionViewModel { get; set; }

        public string ADQ_CDI_TCU_VersionString { get; set; } = "";

        public ADQ_CDI_TCU_ViewModel(MainModel mainModel, ADQ_CDI_TCU tcu)
        {
            Model = new ADQ_CDI_TCU_Model
            {
                INA0Channels = new List<ADQ_CDI_TCU_Model.MUXChannel>(),
                INA1Channels = new List<ADQ_CDI_TCU_Model.MUXChannel>(),
            };

            // Each pass pairs index i with the i-th name of MuxPortNames[0] for INA0 and of
            // MuxPortNames[1] for INA1, so both lists end with eight entries in port order.
            for(int i = 0; i < 8; ++i)
            {

                tcu.GetMultiplexerChannel(ADQ_CDI_TCU.MultiplexerChip.Chip_0_U3, out int ina0_val);
                var ina0_channel = new ADQ_CDI_TCU_Model.MUXChannel(tcu.MuxPortNames[0][i], ina0_val == i);
                Model.INA0Channels.Add(ina0_channel);

                tcu.GetMultiplexerChannel(ADQ_CDI_TCU.MultiplexerChip.Chip_1_U9, out int ina1_val);
                var ina1_channel = new ADQ_CDI_TCU_Model.MUXChannel(tcu.MuxPortNames[1][i], ina1_val == i);
                Model.INA1Channels.Add(ina1_channel);
            }

            // Each mux command is bound to one multiplexer chip but receives the same Model that
            // holds both channel lists.
            SetINA0_MUX = new ADQ_CDI_TCU_SelectMuxChannelCommand(mainModel, Model, tcu, ADQ_CDI_TCU.MultiplexerChip.Chip_0_U3);
            SetINA1_MUX = new ADQ_CDI_TCU_SelectMuxChannelCommand(mainModel, Model, tcu, ADQ_CDI_TCU.MultiplexerChip.Chip_1_U9);

            FunctionViewModel = new ADQ_CDI_TCU_CompactFunctionViewModel(mainModel, tcu);

            OpenSignatureCommand = new ADQ_CDI_TCU_OpenSignatureCommand(mainModel, tcu);
            // The reset command receives this view model itself, which implements ISync.
            ResetCommand = new ADQ_CDI_TCU_ResetCommand(mainModel, tcu, this);

            // Example: a signature with major revision 1 and minor revision 3 gives the product
            // family string followed by " 1.3".
            ADQ_CDI_TCU_VersionString = $"{tcu.FactorySignature.StringProductFamily} {tcu.FactorySignature.majorRevisionNumber}.{tcu.FactorySignature.minorRevisionNumber}";

            // Two separate INAModel instances, so each monitor keeps its own values; both label
            // the bus value "Bus" and the shunt value "Diff", both in volts.
            INAModel ina0_model = new INAModel { BusLabel = "Bus", BusUnitLabel = "V", 
                                                 ShuntLabel = "Diff", ShuntUnitLabel = "V" };
            INAModel ina1_model = new INAModel { BusLabel = "Bus", BusUnitLabel = "V", 
                                                 ShuntLabel = "Diff", ShuntUnitLabel = "V" };

            // The board type decides the configuration command: a 1.3 board gets the INA228
            // configuration command and a legacy board gets the INA226 popup command. Any other
            // type leaves INA0_ViewModel and INA1_ViewModel null.
            if(tcu is ADQ_CDI_TCU_1_3 tcu13)
            {
                INA0_ViewModel = new INAViewModel(ina0_model, new ADQ_CDI_TCU_INAReadCommand(ADQ_CDI_TCU.INAChip.Chip_0_U6, mainModel, ina0_model, tcu),
                                                            new ADQ_CDI_TCU_1_3_OpenConfigINA228Command(mainModel, tcu13, ADQ_CDI_TCU.INAChip.Chip_0_U6), false, true);
                INA1_ViewModel = new INAViewModel(ina1_model, new ADQ_CDI_TCU_INAReadCommand(ADQ_CDI_TCU.INAChip.Chip_1_U10, mainModel, ina1_model, tcu), 
                                                            new ADQ_CDI_TCU_1_3_OpenConfigINA228Command(mainModel, tcu13, ADQ_CDI_TCU.INAChip.Chip_1_U10), false, true);

                // All three extension types use the same view type and view model class; an
                // unmatched extension leaves ExtensionView null, so InvExtensionVisibility stays
                // Visible.
                switch (tcu13.Extension)
                {
                    case ADQ_CDI_TCU_EXT1 ext1:
                        ExtensionView = new ADQ_CDI_TCU_1_3_EXT_View { DataContext = new ADQ_CDI_TCU_1_3_EXT_ViewModel(ext1, mainModel) };
                        break;
                    case ADQ_CDI_TCU_EXT2 ext2:
                        ExtensionView = new ADQ_CDI_TCU_1_3_EXT_View { DataContext = new ADQ_CDI_TCU_1_3_EXT_ViewModel(ext2, mainModel) };
                        break;
                    case ADQ_CDI_TCU_EXT3 ext3:
                        ExtensionView = new ADQ_CDI_TCU_1_3_EXT_View { DataContext = new ADQ_CDI_TCU_1_3_EXT_ViewModel(ext3, mainModel) };
                        break;
                }
            }
            else if(tcu is ADQ_CDI_TCU_Legacy legacy)
            {
                INA0_ViewModel = new INAViewModel(ina0_model, new ADQ_CDI_TCU_INAReadCommand(ADQ_CDI_TCU.INAChip.Chip_0_U6, mainModel, ina0_model, tcu),
                                                            new ADQ_CDI_TCU_OpenConfigPopupINA226Command(mainModel, legacy, ADQ_CDI_TCU.INAChip.Chip_0_U6), false, true);
                INA1_ViewModel = new INAViewModel(ina1_model, new ADQ_CDI_TCU_INAReadCommand(ADQ_CDI_TCU.INAChip.Chip_1_U10, mainModel, ina1_model, tcu),
                                                            new ADQ_CDI_TCU_OpenConfigPopupINA226Command(mainModel, legacy, ADQ_CDI_TCU.INAChip.Chip_1_U10), false, true);
            }
        }

        /// <summary>
        /// Refreshes the mux selections and the function view model from the board; the version
        /// string and the INA view models are not refreshed here.
        /// </summary>
        public void Sync()
        {
            SetINA0_MUX.Sync();
            SetINA1_MUX.Sync();
            FunctionViewModel.Sync();
        }
    }
}
