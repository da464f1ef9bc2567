/*
 * Looks up attached boards through ADQ_Factory.Factory and rebuilds the main window's tab list
 * from the result. Execute runs on a thread-pool task and marks MainModel Busy. It clears the
 * product versions, the info log, and the modules and tabs, inserts a leading "Modules" tab, and
 * then checks each device collection. Changes that touch the UI go through the application
 * dispatcher. CreateViews adds one tab per device, records each factory signature in the list
 * shared through the constructor, and reports devices that were not identified. CurrentState
 * returns to Idle whether the lookup succeeds or throws.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants.Structures.FactorySignature;
using PELRERIO.Cards.Modules;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using I2CBoardApplication.Models;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.Views;


namespace I2CBoardApplication.Commands
{
	public class SearchCommand : Command
	{

		private readonly MainModel mainModel;
		/// <summary>
		/// This list comes from the caller and stays shared with it. CreateViews appends each
		/// signature not yet present, so entries accumulate across searches unless the owner clears
		/// the list.
		/// </summary>
		private readonly List<StructFactorySignature> factorySignatures;
		/// <summary>
		/// Shows an ADQ-63 pop-up as a modal dialog on a new STA thread that has its own
		/// dispatcher, and blocks the calling thread until that thread ends. CurrentState is Idle
		/// while the dialog is open, so commands gated on Idle are enabled. The finally block sets
		/// it back to Busy even if starting the thread fails. The method returns 0.
		/// </summary>
		private uint cbFuncAdq63UsePopup(ADQ_63_153 adq63)
		{
			try
			{
				mainModel.CurrentState = MainModel.State.Idle;
				Thread t = new Thread(() =>
				{
					// Installs a dispatcher context for the new thread, so async continuations
					// started from the pop-up resume on this thread rather than on the main UI
					// thread.
					SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
					ADQ_63_PopupView popup = new ADQ_63_PopupView();
					popup.DataContext = new ADQ_63_ViewModel(mainModel, adq63, true); ;
					popup.Closed += (sender, e) =>
					{
						// Closing the pop-up queues a shutdown of this thread's dispatcher. That
						// lets Dispatcher.Run return, the thread exit and Join release the caller.
						Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
					};
					popup.ShowDialog();
					// Keeps pumping after ShowDialog returns until the shutdown queued by Closed
					// is processed.
					Dispatcher.Run();
				});
				// WPF windows need an STA thread. As a background thread, it does not keep the
				// process alive at exit.
				t.SetApartmentState(ApartmentState.STA);
				t.IsBackground = true;
				t.Start();
				// Blocks the calling thread until the pop-up has closed and its thread has
				// finished.
				t.Join();
			}
			finally
			{
				mainModel.CurrentState = MainModel.State.Busy;
			}
			return 0;
		}


		public SearchCommand(MainModel mainModel, List<StructFactorySignature> factorySignatures)
		{
			this.mainModel = mainModel;
			this.factorySignatures = factorySignatures;
		}

		public override bool CanExecute(object parameter)
		{
			return mainModel.CurrentState == MainModel.State.Idle;
		}

		/// <summary>
		/// Because this is async void, Execute returns to its caller at the first await. Exceptions
		/// thrown inside Task.Run resurface at the await and go to the catch below instead of
		/// escaping.
		/// </summary>
		public override async void Execute(object parameter)
		{
			try
			{
			await System.Threading.Tasks.Task.Run(() =>
			{
				// Set at the start on the worker thread, so CanExecute reports false while the
				// lookup runs.
				mainModel.CurrentState = MainModel.State.Busy;
				mainModel.ADQ_ProductVersions.Clear();

				// Dispatcher.Invoke waits for each UI-thread action to finish, so the log and tabs
				// are cleared before the new placeholder tab is inserted.
				Application.Current.Dispatcher.Invoke(new Action(() => mainModel.ClearInfo()));
				Application.Current.Dispatcher.Invoke(new Action(() => mainModel.ClearModulesAndTabs()));

				// CreateViews reads the same Factory instance again, so the arrays checked here
				// are the ones turned into tabs.
				ADQ_Factory factory = ADQ_Factory.Factory;

				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					// Adds a placeholder tab with ID 0 and no content at index 0, and selects it.
					// Its colour comes from a newly built ADQ_SCU_BB module.
					mainModel.TabItems.Insert(0, new TabItemHeaderModel(0, ViewColors.GetColorWithModule(new Module(new ADQ_SCU_BB())), "Modules") { Content = null });
					mainModel.SelectedIndex = 0;
				}));

				// Becomes true if any device collection below is non-empty. UnidentifiedDevices do
				// not count, so a result with only unidentified devices still logs the not-found
				// message.
				bool found = false;

				if (factory.ADQ_SCU_BBs.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_SCU_BB_LCs.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_CDI_BBs.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_CDI_BB_Rev2s.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_CDI_ABs.Length > 0)
				{
					found = true;
				}

				if (factory.ADQ_CDI_TCUs.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_CDI_TCU_LCs.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_SCU_PB_50s.Length > 0)
				{
					found = true;
				}

				if (factory.ADQ_SCU_PB_50_Rev2s.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_31_RB_Xes.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_4Xes.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_61s.Length > 0)
				{
					found = true;
				}

				if (factory.ADQ_63s.Length > 0)
				{
					found = true;
				}


				if (factory.ADQ_UCM_Xes.Length > 0)
				{
					found = true;
				}

				if (factory.ADQ_LB_UCMs.Length > 0)
				{
					found = true;
				}

				if (factory.ADQ_SCU_ADJs.Length > 0)
				{
					found = true;
				}

				if (factory.ADQ_LB_BBs.Length > 0)
				{
					found = true;
				}
				if (!found)
				{
					Application.Current.Dispatcher.Invoke(new Action(() => mainModel.AddInfo("No CYNOTEC modules were found!")));
				}

				// Tabs are built on the UI thread because CreateViews creates views and adds them
				// to TabItems.
				Application.Current.Dispatcher.Invoke(new Action(() => CreateViews())); // Make tabs

				mainModel.CurrentState = MainModel.State.Idle;
			});
			}
			catch (Exception ex)
			{
				mainModel.AddInfo(ex.Message);
			}
			finally
			{
				// Resets the state even when the task threw, so the command becomes executable
				// again.
				mainModel.CurrentState = MainModel.State.Idle;
			}
		}

		/// <summary>
		/// Adds tabs family by family in the fixed order of the loops below, then logs one line per
		/// unidentified device. Each tab pairs a view with a view model built from mainModel and
		/// the device. Its colour comes from the device's i2CModule. Its label is fixed text, the
		/// device's version description, or, for ADQ-63, the signature's product family.
		/// </summary>
		private void CreateViews()
		{
			foreach (ADQ_SCU_BB aDQ_SCU_BB in ADQ_Factory.Factory.ADQ_SCU_BBs)
			{
				if (AddFactorySignature(aDQ_SCU_BB.FactorySignature))
				{
					// Every tab's ID comes from mainModel.SelectedModule at the moment of the add,
					// not from the device being added.
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_SCU_BB.i2CModule), "ADQ-SCU-BB") { Content = new ADQ_SCU_BB_View() { DataContext = new ADQ_SCU_BB_ViewModel(mainModel, aDQ_SCU_BB) } });
				}
			}

			foreach (ADQ_SCU_BB_LC aDQ_SCU_BB_LC in ADQ_Factory.Factory.ADQ_SCU_BB_LCs)
			{
				if (AddFactorySignature(aDQ_SCU_BB_LC.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_SCU_BB_LC.i2CModule), "ADQ-SCU-BB-LC") { Content = new ADQ_SCU_BB_LC_View() { DataContext = new ADQ_SCU_BB_LC_ViewModel(mainModel, aDQ_SCU_BB_LC) } });
				}
			}

			foreach (ADQ_CDI_BB aDQ_CDI_BB in ADQ_Factory.Factory.ADQ_CDI_BBs)
			{
				if (AddFactorySignature(aDQ_CDI_BB.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_CDI_BB.i2CModule), "ADQ-CDI-BB") { Content = new ADQ_CDI_BB_View() { DataContext = new ADQ_CDI_BB_ViewModel(mainModel, aDQ_CDI_BB) } });
				}
			}

			foreach (ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2 in ADQ_Factory.Factory.ADQ_CDI_BB_Rev2s)
			{
				if (AddFactorySignature(aDQ_CDI_BB_Rev2.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_CDI_BB_Rev2.i2CModule), "ADQ-CDI-BB 2.0") { Content = new ADQ_CDI_BB_Rev2_View() { DataContext = new ADQ_CDI_BB_Rev2_ViewModel(mainModel, aDQ_CDI_BB_Rev2) } });
				}
			}

			foreach (ADQ_CDI_AB aDQ_CDI_AB in ADQ_Factory.Factory.ADQ_CDI_ABs)
			{
				if (AddFactorySignature(aDQ_CDI_AB.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_CDI_AB.i2CModule), "ADQ-CDI-AB") { Content = new ADQ_CDI_AB_View() { DataContext = new ADQ_CDI_AB_ViewModel(mainModel, aDQ_CDI_AB) } });
				}
			}

			foreach (ADQ_CDI_TCU aDQ_CDI_TCU in ADQ_Factory.Factory.ADQ_CDI_TCUs)
			{
				if (AddFactorySignature(aDQ_CDI_TCU.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_CDI_TCU.i2CModule), "ADQ-CDI-TCU/1") { Content = new ADQ_CDI_TCU_View() { DataContext = new ADQ_CDI_TCU_ViewModel(mainModel, aDQ_CDI_TCU) } });
				}
			}

			foreach (ADQ_CDI_TCU_LC aDQ_CDI_TCU_LC in ADQ_Factory.Factory.ADQ_CDI_TCU_LCs)
			{
				if (AddFactorySignature(aDQ_CDI_TCU_LC.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_CDI_TCU_LC.i2CModule), "ADQ-CDI-TCU/1-LC") { Content = new ADQ_CDI_TCU_LC_View() { DataContext = new ADQ_CDI_TCU_LC_ViewModel(mainModel, aDQ_CDI_TCU_LC) } });
				}
			}

			foreach (ADQ_SCU_PB_50 aDQ_SCU_PB_50 in ADQ_Factory.Factory.ADQ_SCU_PB_50s)
			{
				if (AddFactorySignature(aDQ_SCU_PB_50.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_SCU_PB_50.i2CModule), "ADQ-SCU-PB-50") { Content = new ADQ_SCU_PB_50_View() { DataContext = new ADQ_SCU_PB_50_ViewModel(mainModel, aDQ_SCU_PB_50) } });
				}
			}

			foreach (ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2 in ADQ_Factory.Factory.ADQ_SCU_PB_50_Rev2s)
			{
				if (AddFactorySignature(aDQ_SCU_PB_50_Rev2.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_SCU_PB_50_Rev2.i2CModule), aDQ_SCU_PB_50_Rev2.Version.GetDescription()) { Content = new ADQ_SCU_PB_50_Rev2_View() { DataContext = new ADQ_SCU_PB_50_Rev2_ViewModel(mainModel, aDQ_SCU_PB_50_Rev2) } });
				}
			}

			foreach (ADQ_31_RB_X aDQ_31_RB_X in ADQ_Factory.Factory.ADQ_31_RB_Xes)
			{
				if (AddFactorySignature(aDQ_31_RB_X.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_31_RB_X.i2CModule), aDQ_31_RB_X.Version.GetDescription()) { Content = new ADQ_SCU_RB_X_View() { DataContext = new ADQ_SCU_RB_X_ViewModel(mainModel, aDQ_31_RB_X) } });
				}
			}

			foreach (ADQ_4X aDQ_4X in ADQ_Factory.Factory.ADQ_4Xes)
			{
				if (AddFactorySignature(aDQ_4X.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_4X.i2CModule), aDQ_4X.Version.GetDescription()) { Content = new ADQ_4X_View() { DataContext = new ADQ_4X_ViewModel(mainModel, aDQ_4X) } });
				}
			}

			foreach (ADQ_61 aDQ_61 in ADQ_Factory.Factory.ADQ_61s)
			{
				if (AddFactorySignature(aDQ_61.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_61.i2CModule), "ADQ-61") { Content = new ADQ_61_View() { DataContext = new ADQ_61_ViewModel(mainModel, aDQ_61) } });
				}
			}

			foreach (ADQ_63_153 aDQ_63 in ADQ_Factory.Factory.ADQ_63s)
			{
				if (AddFactorySignature(aDQ_63.FactorySignature))
				{
					// These view models get false, while cbFuncAdq63UsePopup passes true for its
					// pop-up.
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_63.i2CModule), aDQ_63.FactorySignature.StringProductFamily) { Content = new ADQ_63_View() { DataContext = new ADQ_63_ViewModel(mainModel, aDQ_63, false) } });
				}
			}


			foreach (ADQ_UCM_X aDQ_UCM_X in ADQ_Factory.Factory.ADQ_UCM_Xes)
			{
				if (AddFactorySignature(aDQ_UCM_X.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_UCM_X.i2CModule), aDQ_UCM_X.Version.GetDescription()) { Content = new ADQ_UCM_X_View() { DataContext = new ADQ_UCM_X_ViewModel(mainModel, aDQ_UCM_X) } });
				}
			}

			foreach (ADQ_LB_UCM aDQ_LB_UCM in ADQ_Factory.Factory.ADQ_LB_UCMs)
			{
				// Records the signatures of both halves. Because AddFactorySignature returns true,
				// the && evaluates both calls.
				if (AddFactorySignature(aDQ_LB_UCM.ADQ_UCM_X_A.FactorySignature) && AddFactorySignature(aDQ_LB_UCM.ADQ_UCM_X_B.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_LB_UCM.i2CModule), "ADQ-LB-UCM") { Content = new ADQ_LB_UCM_View() { DataContext = new ADQ_LB_UCM_ViewModel(mainModel, aDQ_LB_UCM) } });
				}
			}

			foreach (ADQ_SCU_ADJ aDQ_SCU_ADJ in ADQ_Factory.Factory.ADQ_SCU_ADJs)
			{
				if (AddFactorySignature(aDQ_SCU_ADJ.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(aDQ_SCU_ADJ.i2CModule), "ADQ-SCU-ADJ") { Content = new ADQ_SCU_ADJ_View() { DataContext = new ADQ_SCU_ADJ_ViewModel(mainModel, aDQ_SCU_ADJ) } });
				}
			}

			foreach (ADQ_LB_BB adQ_LB_BB in ADQ_Factory.Factory.ADQ_LB_BBs)
			{
				if (AddFactorySignature(adQ_LB_BB.FactorySignature))
				{
					mainModel.TabItems.Add(new TabItemHeaderModel(CreateID(mainModel.SelectedModule), ViewColors.GetColorWithModule(adQ_LB_BB.i2CModule), "ADQ-LB-BB") { Content = new ADQ_LB_BB_View() { DataContext = new ADQ_LB_BB_ViewModel(mainModel, adQ_LB_BB) } });
				}
			}

			// Each of the five listed states logs a message with the device's module name and I2C
			// path. Any other state adds nothing.
			foreach (UnidentifiedDevice unidentifiedDevice in ADQ_Factory.Factory.UnidentifiedDevices)
			{
				switch (unidentifiedDevice.State)
				{
					case UnidentifiedDevice.IdentificationState.IdentifiedEEPROM:
						mainModel.AddInfo("Found non-CYNOTEC-device (unknown EEPROM signature) @ " + unidentifiedDevice.i2CModule.Name + ", path " + unidentifiedDevice.StringI2CPath + " ! ");
						break;
					case UnidentifiedDevice.IdentificationState.NoEEPROM:
						mainModel.AddInfo("Found non-CYNOTEC-device (no EEPROM) @ " + unidentifiedDevice.i2CModule.Name + ", path " + unidentifiedDevice.StringI2CPath + " ! ");
						break;
					case UnidentifiedDevice.IdentificationState.UnformattedEEPROM:
						mainModel.AddInfo("Found device with unformatted EEPROM @ " + unidentifiedDevice.i2CModule.Name + ", path " + unidentifiedDevice.StringI2CPath + " ! ");
						break;
					case UnidentifiedDevice.IdentificationState.NoResponse:
						mainModel.AddInfo("Found device with no EEPROM @ " + unidentifiedDevice.i2CModule.Name + ", path " + unidentifiedDevice.StringI2CPath + " ! ");
						break;
					case UnidentifiedDevice.IdentificationState.UnknownError:
						mainModel.AddInfo("Found device with unknown state @ " + unidentifiedDevice.i2CModule.Name + ", path " + unidentifiedDevice.StringI2CPath + " ! ");
						break;
				}
			}
		}

		/// <summary>
		/// Appends the signature to the shared list unless an equal entry is already there, using
		/// the list's default equality. It returns true in every case, so callers add a tab even
		/// for a repeated signature.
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
		/// Packs the board and module indexes into one ID: (BoardIndex + 1) * 1000 + ModuleIndex.
		/// For example, BoardIndex 2 and ModuleIndex 5 give 3 * 1000 + 5 = 3005. A module index of
		/// 1000 or more would run into the next board's range.
		/// </summary>
		private uint CreateID(Module module)
		{
			return (module.BoardIndex + 1) * 1000 + module.ModuleIndex;
		}
	}
}
