/*
 * Central state shared by the window: the tab headers, the module list and its selection, an info
 * log, and an Idle, Busy or Blocked state. Because the log's setter is private, the log only grows
 * through AddInfo and only empties through ClearInfo. Changing the state asks WPF's CommandManager
 * to re-evaluate CanExecute on every command, which is how commands derived from Command react to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules;

namespace PELRERIO.WPF_Components.Models
{
    public class MainModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Get-only and created once, so views bind to a single collection instance and see adds
        /// and removes through its change notifications.
        /// </summary>
        public ObservableCollection<TabItemHeaderModel> TabItems { get; } = new ObservableCollection<TabItemHeaderModel>();
        private List<Module> modules;
        private Module selectedModule;
        public enum State
        {
            Idle,
            Busy,
            Blocked
        }
        private string infoText = string.Empty;
        public string InfoText
        {
            get
            {
                return infoText;
            }
            private set
            {
                infoText = value;
                OnPropertyChanged(nameof(InfoText));
            }
        }
        public List<Module> Modules
        {
            get
            {
                return modules;
            }
            set
            {
                // Only replacing the list raises PropertyChanged; adding to or removing from the
                // same List<T> raises nothing.
                modules = value;
                OnPropertyChanged(nameof(Modules));
            }
        }
        public Module SelectedModule
        {
            get
            {
                return selectedModule;
            }
            set
            {
                if (selectedModule != value)
                {
                    selectedModule = value;
                    OnPropertyChanged(nameof(SelectedModule));
                }
            }
        }

        private MainModel.State currentState = MainModel.State.Idle;

        public MainModel.State CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                if (currentState != value)
                {
                    currentState = value;
                    OnPropertyChanged(nameof(CurrentState));
                    // Needed because the commands' CanExecuteChanged relays
                    // CommandManager.RequerySuggested; without this call, buttons would keep their
                    // enabled state until WPF requeries on its own, such as after user input.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        public void AddInfo(string message)
        {
            // Each message ends with a newline; for example, AddInfo("a") followed by AddInfo("b")
            // gives "a\r\nb\r\n" on Windows.
            InfoText = InfoText + message + Environment.NewLine;
        }
        public void ClearInfo()
        {
            InfoText = string.Empty;
        }
        public void RemoveTabItem(uint id)
        {
            // Matches are collected first and removed in a second pass, because removing from the
            // ObservableCollection while foreach walks it throws InvalidOperationException. Every
            // tab with the id is removed, and an unknown id removes nothing.
            List<TabItemHeaderModel> tabItemHeaderModels = new List<TabItemHeaderModel>();
            foreach (TabItemHeaderModel tabItemHeaderModel in TabItems)
            {
                if ((tabItemHeaderModel.ID == id))
                {
                    tabItemHeaderModels.Add(tabItemHeaderModel);
                }
            }
            foreach (TabItemHeaderModel tabItemHeaderModel1 in tabItemHeaderModels)
            {
                TabItems.Remove(tabItemHeaderModel1);
            }
        }
    }
}
