/*
 * Builds the list of connected I2C modules for a main view, picks a selected module, wires up the
 * view's commands and keeps the list current with a background loop. The constructor checks the
 * module type and fills MainModel.Modules through InitModuleComboBox. That method chooses a
 * preferred module or the first one, then starts the refresh loop. The loop polls the factory
 * while MainModel is Idle and replaces the module list only when its count, module indexes or
 * connection states differ. The static HandleConfigurationException stands apart: it reports
 * broken settings files and offers to delete them.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Linq;
using System.Windows;
using System.Configuration;
using PELRERIO.Utilities;
using System.IO;
using Module = PELRERIO.Cards.Modules.Module;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class MainViewModel
    {
        public MainModel MainModel { get; }
        /// <summary>
        /// Checked in the constructor to derive from Module; InitModuleComboBox then accepts only
        /// I2CModule.
        /// </summary>
        private readonly System.Type moduleType;
        public ICommand ShowAboutBoxCommand { get; }
        public ICommand ClearInfoCommand { get; }
        public ICommand ResetCommand { get; }
        public ICommand SelectedModuleChanged { get; }
        public ICommand OpenConfigRemoteCommand { get; }

        /// <summary>
        /// Task and cancel source of the current refresh loop; each StartSoftUpdateTask call
        /// cancels the previous loop and replaces both, and StopSoftUpdateTask uses them.
        /// </summary>
        private Task softUpdater;
        private System.Threading.CancellationTokenSource softUpdaterCancleSource;

        public MainViewModel(Assembly assembly, MainModel mainModel, SelectedModuleChanged selectedModuleChanged, Type moduleType, uint boardSerialNumberPreferred = 0, uint moduleIndexPreferred = 0)
        {
            // IsSubclassOf returns false for Module itself, so only a type derived from it passes.
            if (!moduleType.IsSubclassOf(typeof(Module)))
            {
                throw new System.ArgumentException("moduleType");
            }
            this.moduleType = moduleType;
            MainModel = mainModel;
            // moduleType must be assigned before this call because the method reads it; the
            // refresh loop is started here, before the commands are created.
            InitModuleComboBox(boardSerialNumberPreferred, moduleIndexPreferred);
            ShowAboutBoxCommand = new ShowAboutBoxCommand(assembly);
            ClearInfoCommand = new ClearInfoCommand(MainModel);
            ResetCommand = new ResetCommand(MainModel);
            OpenConfigRemoteCommand = new OpenConfigRemoteCommand(MainModel, this);
            SelectedModuleChanged = selectedModuleChanged;
        }
        ~MainViewModel()
        {
            StopSoftUpdateTask();
        }

        public void InitModuleComboBox(uint boardSerialNumberPreferred = 0, uint moduleIndexPreferred = 0)
        {
            try
            {
                ADQ_Factory adqFactory = ADQ_Factory.Factory;

                // Any other Module subclass throws NotSupportedException. The AdqDriverException
                // catch below does not handle it, so it leaves this method and also the
                // constructor.
                if (moduleType == typeof(I2CModule))
                {
                    MainModel.Modules = adqFactory.GetModules<I2CModule>(uint.MaxValue).ToList<Module>();
                }
                else
                {
                    throw new System.NotSupportedException("moduleType");
                }

                // A serial number of 0 means no preference. Board serial and module index must
                // both match, e.g. serial 1234 with index 2 selects only module 2 on that board.
                if (boardSerialNumberPreferred != 0)
                {
                    foreach (Module module in MainModel.Modules)
                    {
                        if ((module.ADQBoard.SerialNumber == boardSerialNumberPreferred) && (module.ModuleIndex == moduleIndexPreferred))
                        {
                            MainModel.SelectedModule = module;
                            break;
                        }
                    }
                }
                // An already selected module is kept when no preferred match is found; on an empty
                // list FirstOrDefault leaves the selection null.
                if (MainModel.SelectedModule == null)
                {
                    MainModel.SelectedModule = (MainModel.Modules).FirstOrDefault<Module>();
                }

            }
            catch (AdqDriverException e)
            {
                // A driver error is written to the info output instead of being thrown, and the
                // refresh loop below is started anyway.
                MainModel.AddInfo(e.Message);
            }
            StartSoftUpdateTask();
        }
        public void OnLoaded()
        {

        }
        public void OnClosing()
        {

        }

        /// <summary>
        /// Polls every msDelay milliseconds until the token is cancelled. The delay itself is not
        /// tied to the token, so a stop request takes effect only after the current delay ends.
        /// </summary>
        private void StartSoftUpdateTask(int msDelay = 1000)
        {
            softUpdaterCancleSource?.Cancel();
            softUpdaterCancleSource = new System.Threading.CancellationTokenSource();
            var token = softUpdaterCancleSource.Token;
            softUpdater = Task.Run(async () =>
            {
                // Connection states stored at the last list replacement. Because it starts empty,
                // the first poll that finds any module replaces the list, while zero modules on
                // both sides leave it as it is.
                var last_connection_status = new bool[] { };
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(msDelay);
                    // Only an Idle main model is refreshed; any other state skips straight to the
                    // next delay.
                    if (MainModel.CurrentState != MainModel.State.Idle)
                    {
                        continue;
                    }
                    ADQ_Factory.Factory.UpdateModules();

                    var new_list = new List<Module>();

                    new_list.AddRange(ADQ_Factory.Factory.GetModules<I2CModule>(uint.MaxValue));

                    bool updateModules = false;
                    // Lists are compared by position on ModuleIndex and on connection state.
                    // Example: two modules with stored states [true, true]; if module 1's
                    // IsConnected turns false, the check fails and the list is replaced.
                    if (new_list.Count == MainModel.Modules.Count && new_list.Count == last_connection_status.Length)
                    {
                        for (int i = 0; i < new_list.Count; i++)
                        {
                            if (new_list[i].ModuleIndex != MainModel.Modules[i].ModuleIndex || last_connection_status[i] !=  MainModel.Modules[i].IsConnected)
                            {
                                updateModules = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        updateModules = true;
                    }

                    if (updateModules)
                    {
                        MainModel.Modules = new_list;
                        // States are taken from the new list so that the next poll compares
                        // against them.
                        last_connection_status = MainModel.Modules.Select(m => m.IsConnected).ToArray();

                        // An existing selection is left unchanged here; only an empty one is
                        // filled.
                        if (MainModel.SelectedModule == null && new_list.Count > 0)
                        {
                            MainModel.SelectedModule = new_list.First();
                        }
                    }
                }
            }, token);
        }
        private void StopSoftUpdateTask()
        {
            // Cancels and then blocks until the loop exits, which can take up to one polling
            // delay.
            softUpdaterCancleSource?.Cancel();
            softUpdater?.Wait();
        }

        /// <summary>
        /// This method handels the displaying of the error and offers the
        /// user to fix it by deleting the malfunctioning settings files.
        /// </summary>
        /// <param name="window">If the window containing this control or object is provided it closes if settings are deleted. It will only close if the window is provided.</param>
        public static void HandleConfigurationException(ConfigurationException e, Window window = null)
        {
            // Any failure, including a null argument, ends in one error message box rather than an
            // exception passed to the caller.
            try
            {
                if (e == null) throw new ArgumentNullException(nameof(e));
                //Get file urls for settings that are faulty(can be up to 5 files)
                var files = new List<string>();
                // Walks at most five links of the chain, starting with e. Only links of exactly
                // e's runtime type are read; others are skipped, but the walk goes on past them.
                // E.g. e wrapping a same-type exception, each naming a file, gives two entries.
                var depth = 5;
                for (Exception err = e; depth > 0 && err != null; err = err.InnerException)
                {
                    depth--;
                    if (err.GetType() == e.GetType())
                    {
                        var filename = ((ConfigurationException)err).Filename;
                        if (!string.IsNullOrEmpty(filename))
                        {
                            // Duplicate names are kept; deleting an already removed path does not
                            // throw, because File.Delete ignores missing files.
                            files.Add(filename);
                        }
                    }
                }

                //Show error message
                if (MessageBox.Show(
                    "User setting file is corrupted or out of date." + Environment.NewLine +
                    "Found config files: " + files.Count + Environment.NewLine +
                    Format.ListToString(files) + Environment.NewLine +
                    "Error Message: " + Environment.NewLine +
                    Utilities.ExceptionToString.Message(e) + Environment.NewLine +
                    Environment.NewLine +
                    "Delete " + files.Count + " listed config files to resolve the problem?" + Environment.NewLine +
                    "YES: delets files and closes program, you need to restart this program" + Environment.NewLine +
                    "NO: files will not be deleted, you can make a backup of the listed files and resolve the problem manualy, " +
                    "this program will crash or throw an follow up error.",
                    "Settings Error", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                {
                    //User wants the files to be deleted.
                    foreach (var file in files)
                    {
                        try
                        {
                            // Each file is deleted on its own, so one failure shows its own
                            // message and the remaining files are still tried.
                            File.Delete(file);
                        }
                        catch (Exception err)
                        {
                            MessageBox.Show(Utilities.ExceptionToString.Message(err), "Failed to delete file", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    //cant restart so just close if user want to it to close on exception
                    window?.Close();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(Utilities.ExceptionToString.Message(err), "Failed to handle settings error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }

}
