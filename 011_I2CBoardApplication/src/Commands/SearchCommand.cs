/*
 * Searches the attached I2C bus for boards and turns each board found into a tab in the main
 * window. Execute switches the main model to Busy, clears the old tabs and installs a callback
 * that the ADQ-63/153 search calls to set each board's bus functions, either from a saved XML
 * settings file or from a popup. It then searches the selected module for I2C boards. After
 * that, CreateViews walks every board list the factory filled, records each board's factory
 * signature, builds a view model and view, and logs devices it could not identify. Finally the
 * registered view models are synced, the elapsed time is logged and the state returns to Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using I2CBoardApplication.Properties;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.ViewModels.ADQ_4X_MUX_ViewModels;
using I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels;
using I2CBoardApplication.ViewModels.ADQ_LB_BB_UCM_TA_ViewModels;
using I2CBoardApplication.ViewModels.ADQ_MCS_1301_ViewModels;
using I2CBoardApplication.ViewModels.ADQ_SCU_TS_ViewModels;
using I2CBoardApplication.ViewModels.HS_SPDTSwitch_ViewModel;
using I2CBoardApplication.ViewModels.MCS_7101_ViewModels;
using I2CBoardApplication.Views;
using I2CBoardApplication.Views.ADQ_4X_MUX_Views;
using I2CBoardApplication.Views.ADQ_CDI_PB_Views;
using I2CBoardApplication.Views.ADQ_LB_BB_UCM_TA_Views;
using I2CBoardApplication.Views.ADQ_SCU_TS_Views;
using I2CBoardApplication.Views.MCS_7101_Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELRERIO.Utilities;
using static PELRERIO.Cards.Constants.Structures.FactorySignature;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// A WPF command bound to the search action. It only runs while the main model is Idle, and it
    /// holds the list of view models that are synced after a search.
    /// </summary>
    public class SearchCommand : Command
    {
        private MainModel mainModel;
        /// <summary>
        /// Reused for every search: Execute restarts it at the start and stops it after the views
        /// are synced.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Supplies the search options read in Execute and in the ADQ-63/153 callback: JTAG use,
        /// enumeration level, retry count, iterative mode, the XML-file switch and the
        /// always-ADQ-Link switch.
        /// </summary>
        private BoardTreeModel boardTreeModel;
        /// <summary>
        /// Collects every view model CreateViews registers, so Execute can call Sync on each one
        /// once the tabs exist.
        /// </summary>
        private List<ISync> UISync = new List<ISync>();
        /// <summary>
        /// This is the caller's list, not a copy, so signatures recorded by AddFactorySignature are
        /// visible to whoever passed it in.
        /// </summary>
        private List<StructFactorySignature> factorySignatures;

        /// <summary>
        /// Only stores the references. No search runs until Execute is called.
        /// </summary>
        public SearchCommand(MainModel mainModel, BoardTreeModel boardTreeModel, List<StructFactorySignature> factorySignatures)
        {
            this.mainModel = mainModel;
            this.boardTreeModel = boardTreeModel;
            this.factorySignatures = factorySignatures;
        }

        /// <summary>
        /// Makes the command disabled while a search is running, because Execute sets the state to
        /// Busy until it finishes.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <summary>
        /// Builds the delegate that the search calls for each ADQ-63/153 board. Execute installs it
        /// on the static ADQ_63_153.CurrentSearchCallback before searching. That way every board found
        /// gets its bus functions set during the search itself, before CreateViews builds its tab.
        /// </summary>
        ADQ_63_153.SearchCallback ConfigureCallbackADQ153_63()
        {
            ADQ_63_153.SearchCallback callback = delegate (ADQ_63_153 board)
            {
                // The always-ADQ-Link option takes priority: when it is set, the XML file and the
                // popup are never consulted.
                if (boardTreeModel.ADQ63_154_AlwaysADQLink)
                {
                    // Activates the board with three default FUNCTION values, one per bus, and the
                    // log line that follows reports this as ADQ-Link.
                    board.Activate(new ADQ_63_153.FUNCTION[3], true);
                    mainModel.AddInfo("ADQ-63/153 SN: " + board.FactorySignature.StringSerialNumber + " set to ADQ-Link");
                }
                else
                {
                    // Reads the board's current functions into the local array. The XML branch
                    // below replaces the array only when a matching entry exists.
                    board.IsActivated(out ADQ_63_153.FUNCTION[] functions, true);
                    // Set to true whenever the XML route cannot supply a setting, so the popup at
                    // the end runs as a fallback.
                    bool popUpWindow = false;

                    if (boardTreeModel.ADQ63_153_UseXMLFile)
                    {

                        // The path comes from the application settings. A missing file is logged
                        // and falls through to the popup rather than failing.
                        if (SettingManager.ExistsFile(Settings.Default.ADQ63_153_Settings_Path))
                        {
                            // Reloads and parses the whole file on every callback, so each board
                            // sees the file as it is at that moment. The parsed list is also
                            // stored in the static ADQ_63_153.Settings.
                            ADQ_63_153.Settings = SettingManager.FromXML<List<PELRERIO.Settings.ADQ_63_153_Settings>>(SettingManager.LoadFile(Settings.Default.ADQ63_153_Settings_Path));
                            // Matches entries on the board's serial-number string. When several
                            // entries share that serial number, only the first one is applied.
                            List<PELRERIO.Settings.ADQ_63_153_Settings> settings = ADQ_63_153.Settings.Where(x => x.SerialNumber == board.FactorySignature.StringSerialNumber).ToList();
                            if (settings.Count > 0)
                            {
                                PELRERIO.Settings.ADQ_63_153_Settings setting = settings.First();
                                // Maps the saved entry to bus 0, 1 and 2 in that order, which is
                                // the order Activate receives them.
                                functions = new ADQ_63_153.FUNCTION[] { setting.FunctionBus0, setting.FunctionBus1, setting.FunctionBus2 };
                                board.Activate(functions, true);
                                mainModel.AddInfo("Loaded Setting: " + setting.ToString());
                                popUpWindow = false;
                            }
                            else
                            {
                                // Logs the serial number that had no entry, so the user can see
                                // which board will open the popup.
                                mainModel.AddInfo("No entries for ADQ-63/153 found with SN:" + board.FactorySignature.StringSerialNumber + ".");
                                popUpWindow = true;
                            }
                        }
                        else
                        {
                            mainModel.AddInfo("No save file found.");
                            popUpWindow = true;

                        }
                    }
                    // Opens the popup in two cases: when the XML file is not in use at all
                    // (popUpWindow is still false then), or when the XML route found no file or no
                    // matching entry. The popup receives the settings path.
                    if (!boardTreeModel.ADQ63_153_UseXMLFile || popUpWindow)
                    {
                        ADQ_63_153_ViewModel.Adq63And153PopupCallback(mainModel, board, Settings.Default.ADQ63_153_Settings_Path);
                    }
                }
            };
            return callback;
        }

        /// <summary>
        /// Runs the whole search on the calling thread; nothing in the body awaits. The order
        /// matters: the board tabs are cleared before CreateViews adds new tabs,
        /// and the callback is installed before the factory search that calls it.
        /// </summary>
        public async override void Execute(object parameter)
        {
            // Checked again here because Execute can be invoked directly without going through
            // CanExecute. A call made while Busy does nothing.
            if (mainModel.CurrentState == MainModel.State.Idle)
            {
                // Set Busy before any work, so CanExecute returns false and the command is
                // disabled for the rest of the search.
                mainModel.CurrentState = MainModel.State.Busy;
                try
                {
                // Clear the board tabs on search event (IDs from 1000 on; the Overview tab stays)
                foreach (uint id in mainModel.TabItems.Where(tb => tb.ID >= 1000).Select(tb => tb.ID).ToList())
                {
                    mainModel.RemoveTabItem(id);
                }
                UISync.Clear();


                stopwatch.Restart();
                mainModel.AddInfo(" ---> Start Search ----");
                ADQ_Factory factory = ADQ_Factory.Factory;
                // Replaces any callback left from an earlier search with one that closes over this
                // command's models.
                ADQ_63_153.CurrentSearchCallback = ConfigureCallbackADQ153_63();

                // Searches the selected module; the callback set above configures each ADQ-63/153
                // found.
                factory.SearchI2CBoards((II2CModule)mainModel.SelectedModule, ADQ_63_153.CurrentSearchCallback);
                mainModel.AddInfo("Searched I2C boards on " + mainModel.SelectedModule.Name + ".");
                // Must run after the search, because it reads the board lists the factory fills
                // during the search.
                CreateViews();
                // Syncs every view model in UISync, once the view models and their tabs exist.
                foreach (var sync in UISync)
                {
                    sync.Sync();
                }
                stopwatch.Stop();
                TimeSpan ts = stopwatch.Elapsed;
                // Formats the time as hours:minutes:seconds.hundredths. The milliseconds are
                // divided by 10 to get hundredths. For example, 1 min 5.437 s gives "00:01:05.43".
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                ts.Hours, ts.Minutes, ts.Seconds,
                ts.Milliseconds / 10);
                mainModel.AddInfo(" ---> Total time elapsed: " + elapsedTime + " ----");
                }
                catch (Exception e)
                {
                    mainModel.AddInfo(ExceptionToString.Message(e));
                }
                finally
                {
                    // Returns to Idle on every path, which enables the command again.
                    mainModel.CurrentState = MainModel.State.Idle;
                }
            }
        }

        /// <summary>
        /// Goes through each board list of the factory singleton in a fixed order, and that order
        /// is the tab order. For each board it records the signature, builds the view model,
        /// registers it in UISync, and adds a tab. Each tab gets an ID from CreateID, a color from
        /// the board's I2C module and a header text. Unidentified devices are logged at the end.
        /// </summary>
        private void CreateViews()
        {
            //ADQ-SCU-BB
            foreach (ADQ_SCU_BB bb in ADQ_Factory.Factory.ADQ_SCU_BBs)
            {
                // AddFactorySignature always returns true, so this check never skips a board. Its
                // effect is to record the signature in the shared list.
                if (AddFactorySignature(bb.FactorySignature))
                {
                    // Every board family follows the same steps: view model from the main model
                    // and the board, UISync registration, then a tab whose header is the fixed
                    // product name.
                    ADQ_SCU_BB_ViewModel vm = new ADQ_SCU_BB_ViewModel(mainModel, bb);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)bb.i2CModule), "ADQ-SCU-BB")
                    {
                        Content = new ADQ_SCU_BB_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-SCU-BB-LC
            foreach (ADQ_SCU_BB_LC bb in ADQ_Factory.Factory.ADQ_SCU_BB_LCs)
            {
                if (AddFactorySignature(bb.FactorySignature))
                {
                    ADQ_SCU_BB_LC_ViewModel vm = new ADQ_SCU_BB_LC_ViewModel(mainModel, bb);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)bb.i2CModule), "ADQ-SCU-BB-LC")
                    {
                        Content = new ADQ_SCU_BB_LC_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-CDI-BB_Rev2
            foreach (ADQ_CDI_BB_Rev2 bb in ADQ_Factory.Factory.ADQ_CDI_BB_Rev2s)
            {
                if (AddFactorySignature(bb.FactorySignature))
                {
                    ADQ_CDI_BB_Rev2_ViewModel vm = new ADQ_CDI_BB_Rev2_ViewModel(mainModel, bb);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)bb.i2CModule), "ADQ-CDI-BB 2.0")
                    {
                        Content = new ADQ_CDI_BB_Rev2_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-CDI-AB
            foreach (ADQ_CDI_AB ab in ADQ_Factory.Factory.ADQ_CDI_ABs)
            {
                if (AddFactorySignature(ab.FactorySignature))
                {
                    ADQ_CDI_AB_ViewModel vm = new ADQ_CDI_AB_ViewModel(mainModel, ab);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)ab.i2CModule), "ADQ-CDI-AB")
                    {
                        Content = new ADQ_CDI_AB_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-CDI-TCU
            foreach (ADQ_CDI_TCU tcu in ADQ_Factory.Factory.ADQ_CDI_TCUs)
            {
                if (AddFactorySignature(tcu.FactorySignature))
                {
                    ADQ_CDI_TCU_ViewModel vm = new ADQ_CDI_TCU_ViewModel(mainModel, tcu);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)tcu.i2CModule), "ADQ-CDI-TCU/1")
                    {
                        Content = new ADQ_CDI_TCU_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-CDI-TCU-LC
            foreach (ADQ_CDI_TCU_LC tcu in ADQ_Factory.Factory.ADQ_CDI_TCU_LCs)
            {
                if (AddFactorySignature(tcu.FactorySignature))
                {
                    ADQ_CDI_TCU_LC_ViewModel vm = new ADQ_CDI_TCU_LC_ViewModel(mainModel, tcu);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)tcu.i2CModule), "ADQ-CDI-TCU/1-LC")
                    {
                        Content = new ADQ_CDI_TCU_LC_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-SCU-PB-50
            foreach (ADQ_SCU_PB_50 pb_50 in ADQ_Factory.Factory.ADQ_SCU_PB_50s)
            {
                if (AddFactorySignature(pb_50.FactorySignature))
                {
                    ADQ_SCU_PB_50_ViewModel vm = new ADQ_SCU_PB_50_ViewModel(mainModel, pb_50);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)pb_50.i2CModule), "ADQ-SCU-PB-50")
                    {
                        Content = new ADQ_SCU_PB_50_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-SCU-PB-50-Rev2
            foreach (ADQ_SCU_PB_50_Rev2 pb_50 in ADQ_Factory.Factory.ADQ_SCU_PB_50_Rev2s)
            {
                if (AddFactorySignature(pb_50.FactorySignature))
                {
                    ADQ_SCU_PB_50_Rev2_ViewModel vm = new ADQ_SCU_PB_50_Rev2_ViewModel(mainModel, pb_50);
                    UISync.Add(vm);
                    // Revision and variant families take their header from the board's Version
                    // description instead of a fixed string.
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)pb_50.i2CModule), pb_50.Version.GetDescription())
                    {
                        Content = new ADQ_SCU_PB_50_Rev2_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-31-RB-X
            foreach (ADQ_31_RB_X rb_xx in ADQ_Factory.Factory.ADQ_31_RB_Xes)
            {
                if (AddFactorySignature(rb_xx.FactorySignature))
                {
                    ADQ_SCU_RB_X_ViewModel vm = new ADQ_SCU_RB_X_ViewModel(mainModel, rb_xx);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)rb_xx.i2CModule), rb_xx.Version.GetDescription())
                    {
                        Content = new ADQ_SCU_RB_X_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-4X
            foreach (ADQ_4X adq4x in ADQ_Factory.Factory.ADQ_4Xes)
            {
                if (AddFactorySignature(adq4x.FactorySignature))
                {
                    ADQ_4X_ViewModel vm = new ADQ_4X_ViewModel(mainModel, adq4x);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)adq4x.i2CModule), adq4x.Version.GetDescription())
                    {
                        Content = new ADQ_4X_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-61
            foreach (ADQ_61 adq61 in ADQ_Factory.Factory.ADQ_61s)
            {
                if (AddFactorySignature(adq61.FactorySignature))
                {
                    ADQ_61_ViewModel vm = new ADQ_61_ViewModel(mainModel, adq61);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)adq61.i2CModule), "ADQ-61")
                    {
                        Content = new ADQ_61_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-63
            foreach (ADQ_63_153 adq63 in ADQ_Factory.Factory.ADQ_63s)
            {
                // ADQ-63 boards take their tab header from the product family in the factory
                // signature. Their view model is built inline and is not added to UISync, so the
                // Sync loop in Execute does not reach it.
                if (AddFactorySignature(adq63.FactorySignature))
                {

                    // The view model receives the search pop-up's settings file and two flags. It is created
                    // after the search callback has already set the board's functions.
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)adq63.i2CModule), adq63.FactorySignature.StringProductFamily)
                    {
                        Content = new ADQ_63_View() { DataContext = new ADQ_63_153_ViewModel(mainModel, adq63, Settings.Default.ADQ63_153_Settings_Path, true, false) }
                    });
                }
            }

            // ADQ-UCM-X
            foreach (ADQ_UCM_X adq_ucm in ADQ_Factory.Factory.ADQ_UCM_Xes)
            {
                if (AddFactorySignature(adq_ucm.FactorySignature))
                {
                    ADQ_UCM_X_ViewModel vm = new ADQ_UCM_X_ViewModel(mainModel, adq_ucm);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)adq_ucm.i2CModule), adq_ucm.Version.GetDescription())
                    {
                        Content = new ADQ_UCM_X_View() { DataContext = vm }
                    });
                }
            }

            // ADQ-LB-UCM
            foreach (ADQ_LB_UCM lb_ucm in ADQ_Factory.Factory.ADQ_LB_UCMs)
            {
                // A dual board records the signatures of both sub-boards, A and B. Both calls
                // always run, because the first call never returns false.
                if (AddFactorySignature(lb_ucm.ADQ_UCM_X_A.FactorySignature) && AddFactorySignature(lb_ucm.ADQ_UCM_X_B.FactorySignature))
                {
                    ADQ_LB_UCM_ViewModel vm = new ADQ_LB_UCM_ViewModel(mainModel, lb_ucm);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)lb_ucm.i2CModule), "ADQ-LB-UCM")
                    {
                        Content = new ADQ_LB_UCM_View() { DataContext = vm }
                    });
                }
            }

            // ADQ-SCU-ADJ
            foreach (ADQ_SCU_ADJ adj in ADQ_Factory.Factory.ADQ_SCU_ADJs)
            {
                if (AddFactorySignature(adj.FactorySignature))
                {
                    ADQ_SCU_ADJ_ViewModel vm = new ADQ_SCU_ADJ_ViewModel(mainModel, adj);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)adj.i2CModule), "ADQ-SCU-ADJ")
                    {
                        Content = new ADQ_SCU_ADJ_View() { DataContext = vm }
                    });
                }
            }

            // ADQ-LB-BB
            foreach (ADQ_LB_BB lb_bb in ADQ_Factory.Factory.ADQ_LB_BBs)
            {
                if (AddFactorySignature(lb_bb.FactorySignature))
                {
                    ADQ_LB_BB_ViewModel vm = new ADQ_LB_BB_ViewModel(mainModel, lb_bb);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)lb_bb.i2CModule), "ADQ-LB-BB")
                    {
                        Content = new ADQ_LB_BB_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-63-TA
            foreach (ADQ_63_TA ta in ADQ_Factory.Factory.ADQ_63_TAs)
            {
                if (AddFactorySignature(ta.FactorySignature))
                {
                    ADQ_63_TA_ViewModel vm = new ADQ_63_TA_ViewModel(mainModel, ta);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)ta.i2CModule), "ADQ-63-TA")
                    {
                        Content = new ADQ_63_TA_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-SCU/LC-BB-TA
            foreach (ADQ_SCU_LC_BB_TA scu_lc_bb_ta in ADQ_Factory.Factory.ADQ_SCU_LC_BB_TAs)
            {
                // Like ADQ-LB-UCM, this records the signatures of both sub-boards before building
                // a single tab for the combined board.
                if (AddFactorySignature(scu_lc_bb_ta.ADQ_UCM_X_A.FactorySignature) && AddFactorySignature(scu_lc_bb_ta.ADQ_UCM_X_B.FactorySignature))
                {
                    ADQ_SCU_LC_BB_TA_ViewModel vm = new ADQ_SCU_LC_BB_TA_ViewModel(mainModel, scu_lc_bb_ta);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)scu_lc_bb_ta.i2CModule), "ADQ-SCU/LC-BB-TA")
                    {
                        Content = new ADQ_SCU_LC_BB_TA_View() { DataContext = vm }
                    });
                }
            }
            //ADQ-SCU-TS
            foreach (ADQ_SCU_TS scu_ts in ADQ_Factory.Factory.ADQ_SCU_TSs)
            {
                // Both calls pass the same signature, so the second one finds it already in the
                // list and adds nothing.
                if (AddFactorySignature(scu_ts.FactorySignature) && AddFactorySignature(scu_ts.FactorySignature))
                {
                    ADQ_SCU_TS_ViewModel vm = new ADQ_SCU_TS_ViewModel(mainModel, scu_ts);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)scu_ts.i2CModule), "ADQ-SCU-TS")
                    {
                        Content = new ADQ_SCU_TS_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-LB-BB-UCM-TA
            foreach (ADQ_LB_BB_UCM_TA lbbbucmta in ADQ_Factory.Factory.ADQ_LB_BB_UCM_TAs)
            {
                if (AddFactorySignature(lbbbucmta.FactorySignature))
                {
                    ADQ_LB_BB_UCM_TA_ViewModel vm = new ADQ_LB_BB_UCM_TA_ViewModel(mainModel, lbbbucmta);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)lbbbucmta.i2CModule), "ADQ-LB-BB-UCM-TA")
                    {
                        Content = new ADQ_LB_BB_UCM_TA_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-CDI-PB
            foreach (ADQ_CDI_PB cdipb in ADQ_Factory.Factory.ADQ_CDI_PBs)
            {
                if (AddFactorySignature(cdipb.FactorySignature))
                {
                    ADQ_CDI_PB_ViewModel vm = new ADQ_CDI_PB_ViewModel(mainModel, cdipb);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)cdipb.i2CModule), "ADQ-CDI-PB")
                    {
                        Content = new ADQ_CDI_PB_View() { DataContext = vm }
                    });
                }
            }

            //ADQ-4X-MUX
            foreach (ADQ_4X_MUX adq4xmux in ADQ_Factory.Factory.ADQ_4X_MUXs)
            {
                if (AddFactorySignature(adq4xmux.FactorySignature))
                {
                    ADQ_4X_MUX_ViewModel vm = new ADQ_4X_MUX_ViewModel(mainModel, adq4xmux);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)adq4xmux.i2CModule), "ADQ-4X-MUX")
                    {
                        Content = new ADQ_4X_MUX_View() { DataContext = vm }
                    });
                }
            }

            //MCS-7102-hmtd-Link
            foreach (ADQ_MCS_7102hmtd_Link mcs7102 in ADQ_Factory.Factory.ADQ_MCS_7102hmtd_Links)
            {
                if (AddFactorySignature(mcs7102.FactorySignature))
                {
                    ADQ_MCS_7102_ViewModel vm = new ADQ_MCS_7102_ViewModel(mainModel, mcs7102);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)mcs7102.i2CModule), "MCS-7102hmtd-Link")
                    {
                        Content = new ADQ_MCS_7102_View() { DataContext = vm }
                    });
                }
            }

            //MCS-7102usb-Link
            foreach (ADQ_MCS_7102usb_Link mcs7102 in ADQ_Factory.Factory.ADQ_MCS_7102usb_Links)
            {
                if (AddFactorySignature(mcs7102.FactorySignature))
                {
                    ADQ_MCS_7102usb_ViewModel vm = new ADQ_MCS_7102usb_ViewModel(mainModel, mcs7102);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)mcs7102.i2CModule), "MCS-7102usb-Link")
                    {
                        Content = new ADQ_MCS_7102usb_View() { DataContext = vm }
                    });
                }
            }

            //MCS-1301-Link
            foreach (ADQ_MCS_1301_Link mcs1301 in ADQ_Factory.Factory.ADQ_MCS_1301_Links)
            {
                if (AddFactorySignature(mcs1301.FactorySignature))
                {
                    ADQ_MCS_1301_ViewModel vm = new ADQ_MCS_1301_ViewModel(mainModel, mcs1301);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)mcs1301.i2CModule), "MCS-1301-Link")
                    {
                        Content = new ADQ_MCS_1301_View() { DataContext = vm }
                    });
                }
            }

            //MCS-7101-Link
            foreach (ADQ_MCS_7101_Link mcs7101 in ADQ_Factory.Factory.ADQ_MCS_7101_Links)
            {
                if (AddFactorySignature(mcs7101.FactorySignature))
                {
                    ADQ_MCS_7101_ViewModel vm = new ADQ_MCS_7101_ViewModel(mainModel, mcs7101);
                    UISync.Add(vm);
                    mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule((PELRERIO.Cards.Modules.Module)mcs7101.i2CModule), "MCS-7101-Link")
                    {
                        Content = new ADQ_MCS_7101_View() { DataContext = vm }
                    });
                }
            }
            // Lists devices the search found but could not match to a board family. They get no
            // tab, only a log line with their I2C module name and path.
            foreach (UnidentifiedDevice device in ADQ_Factory.Factory.UnidentifiedDevices)
            {
                // Each identification state has its own message. A state not listed here produces
                // no log line.
                switch (device.State)
                {
                    case UnidentifiedDevice.IdentificationState.Eeprom52Unformated:
                        mainModel.AddInfo($"Found non-CYNOTEC-device (unknown EEPROM signature) @ { device.i2CModule.Name }, path { device.StringI2CPath } ! ");
                        break;
                    case UnidentifiedDevice.IdentificationState.Eeprom50NoneDetected:
                        mainModel.AddInfo($"Found non-CYNOTEC-device (no EEPROM) @ { device.i2CModule.Name }, path { device.StringI2CPath } ! ");
                        break;
                    case UnidentifiedDevice.IdentificationState.Eeprom50Unformated:
                        mainModel.AddInfo($"Found device with unformatted EEPROM @ { device.i2CModule.Name }, path { device.StringI2CPath } ! ");
                        break;
                    case UnidentifiedDevice.IdentificationState.Eeprom52NoneDetected:
                        mainModel.AddInfo($"Found device with no EEPROM @ { device.i2CModule.Name }, path { device.StringI2CPath } ! ");
                        break;
                    case UnidentifiedDevice.IdentificationState.Unknown:
                        mainModel.AddInfo($"Found device with unknown state @ { device.i2CModule.Name }, path { device.StringI2CPath } ! ");
                        break;
                }
            }
        }
        /// <summary>
        /// Adds the signature to the shared list unless it is already there, using the struct's
        /// equality, so a board found again in a later search is not recorded twice. It always
        /// returns true.
        /// </summary>
        private bool AddFactorySignature(StructFactorySignature factorySignature)
        {
            if (!factorySignatures.Contains(factorySignature))
            {
                factorySignatures.Add(factorySignature);
            }
            return true;
        }
        /// <summary>
        /// Builds a tab ID from the module's board and module indices: board index plus one, times
        /// 1000, plus the module index. For example, board index 2 and module index 5 give 3 * 1000
        /// + 5 = 3005. This keeps the IDs distinct while module indices stay below 1000.
        /// </summary>
        private uint CreateID(PELRERIO.Cards.Modules.Module module)
        {
            return (module.BoardIndex + 1) * 1000 + module.ModuleIndex;
        }
        /// <summary>
        /// Calls Sync on every registered view model. The call is made through dynamic, so it is
        /// resolved at runtime instead of through the ISync interface.
        /// </summary>
        private void SyncViews()
        {
            foreach (dynamic sync in UISync)
            {
                sync.Sync();
            }
        }
    }
}
