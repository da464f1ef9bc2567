/*
 * Drives the main window of a card tool. It loads the available modules from the ADQ_Factory
 * singleton into MainModel, selects the first one, and builds the about, clear-info, reset and
 * remote-configuration commands. The caller supplies the command that reacts to module selection.
 * Driver errors while listing modules are written to the model's info log instead of being thrown.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using Module = PELRERIO.Cards.Modules.Module;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class MainViewModel
    {
        private readonly Type moduleType;

        public MainModel MainModel { get; }

        public ICommand ShowAboutBoxCommand { get; }

        public ICommand ClearInfoCommand { get; }

        public ICommand ResetCommand { get; }

        public ICommand SelectedModuleChanged { get; }

        public ICommand OpenConfigRemoteCommand { get; }

        public MainViewModel(Assembly assembly, MainModel mainModel, SelectedModuleChanged selectedModuleChanged, Type moduleType)
        {
            // moduleType must derive from Module. Module itself fails, because IsSubclassOf is
            // false for the same type, and a null type throws NullReferenceException.
            if (!moduleType.IsSubclassOf(typeof(Module)))
            {
                throw new ArgumentException($"moduleType");
            }

            // The type is stored before InitModuleComboBox runs, because that method reads it.
            this.moduleType = moduleType;

            MainModel = mainModel;

            // The module list is filled before any command exists, so a driver failure here is
            // only logged and construction continues.
            InitModuleComboBox();

            ShowAboutBoxCommand = new ShowAboutBoxCommand(assembly);

            ClearInfoCommand = new ClearInfoCommand(MainModel);

            ResetCommand = new ResetCommand(MainModel);

            // This command receives the view model itself as well as the model.
            OpenConfigRemoteCommand = new OpenConfigRemoteCommand(MainModel, this);

            SelectedModuleChanged = selectedModuleChanged;
        }

        /// <summary>
        /// The method is public, so the module list can be reloaded after construction. Each call
        /// replaces Modules and resets the selection.
        /// </summary>
        public void InitModuleComboBox()
        {
            try
            {
                ADQ_Factory factory = ADQ_Factory.Factory;

                if (moduleType == typeof(I2CModule))
                {
                    // For I2CModule only the factory's I2C modules are listed, cast back to Module
                    // so the list type matches. Any other subclass gets the full module list.
                    MainModel.Modules = factory.GetModules<I2CModule>(uint.MaxValue).Cast<Module>().ToList();
                }
                else
                {
                    MainModel.Modules = factory.Modules;
                }

                // FirstOrDefault leaves SelectedModule null when no module exists.
                MainModel.SelectedModule = MainModel.Modules.FirstOrDefault();
            }
            catch (AdqDriverException e)
            {
                MainModel.AddInfo(e.Message);
            }
        }

        public void OnLoaded()
        {
        }

        public void OnClosing()
        {
        }
    }
}
