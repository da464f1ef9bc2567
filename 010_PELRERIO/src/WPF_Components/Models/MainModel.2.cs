/*
 * Keeps the main window's shared state: an append-only info log, the tab headers, the module list
 * and selected module, and a busy state. The info text changes only through AddInfo and ClearInfo,
 * and tabs are removed by ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PELRERIO.Cards.Modules;

namespace PELRERIO.WPF_Components.Models
{
   public class MainModel : NotifyPropertyChanged
   {
      /// <summary>
      /// CurrentState starts as Idle, because Idle is the first member and so the enum default.
      /// </summary>
      public enum State
      {
         Idle,
         Busy,
         Blocked
      }

      private string infoText = String.Empty;
      public String InfoText
      {
         get { return infoText; }
         private set
         {
            infoText = value;
            OnPropertyChanged("InfoText");
         }
      }

      public ObservableCollection<TabItemHeaderModel> TabItems { get; } = new ObservableCollection<TabItemHeaderModel>();

      private List<Module> modules;
      public List<Module> Modules
      {
         get { return modules; }
         set
         {
            modules = value;
            OnPropertyChanged("Modules");
         }
      }

      private Module selectedModule;
      public Module SelectedModule
      {
         get { return selectedModule; }
         set
         {
            if (selectedModule != value)
            {
               selectedModule = value;
               OnPropertyChanged("SelectedModule");
            }
         }
      }

      private State currentState;
      public State CurrentState
      {
         get { return currentState; }
         set
         {
            if (currentState != value)
            {
               currentState = value;
               OnPropertyChanged("CurrentState");
               // Makes WPF requery every command's CanExecute, so command availability follows the
               // new state at once.
               CommandManager.InvalidateRequerySuggested();
            }
         }
      }

      #region Add and clear info
      public void AddInfo(string message)
      {
         // Appends the message and a newline, so each message ends its own line; for example,
         // adding A and then B gives A, a newline, B and a newline.
         InfoText = InfoText + message + Environment.NewLine;
      }

      public void ClearInfo()
      {
         InfoText = String.Empty;
      }
      #endregion

      #region Tab Items
      public void RemoveTabItem(uint id)
      {
         // Matches are collected first and removed in a second pass, because removing from
         // TabItems while enumerating it throws. Every tab with that ID is removed, and an unknown
         // ID changes nothing.
         List<TabItemHeaderModel> removeItems = new List<TabItemHeaderModel>();
         foreach (TabItemHeaderModel item in TabItems)
         {
            if (item.ID == id)
            {
               removeItems.Add(item);
            }
         }
         foreach (TabItemHeaderModel item in removeItems)
         {
            TabItems.Remove(item);
         }
      }
      #endregion
   }
}
