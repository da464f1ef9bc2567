/*
 * Sets up the board tree panel with a tree model and search and remove commands, and reports
 * stored ADQ-63/ADQ-153 settings once at construction. Both commands receive the same list
 * instance, so entries one command puts in it are what the other sees.
 */
using PELRERIO;
using PELRERIO.Cards;
using static PELRERIO.Cards.Constants.Structures.FactorySignature;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class BoardTreeViewModel
    {
        private readonly MainModel mainModel;

        public BoardTreeModel BoardTreeModel { set; get; }

        public ICommand SearchCommand { get; }
        public ICommand RemoveI2CBoardsCommand { get; }

        public BoardTreeViewModel(MainModel mainModel)
        {
            this.mainModel = mainModel;
            BoardTreeModel = new BoardTreeModel();
            List<StructFactorySignature> I2CBoards = new List<StructFactorySignature>();
            SearchCommand = new SearchCommand(mainModel, BoardTreeModel, I2CBoards);
            RemoveI2CBoardsCommand = new RemoveI2CBoardsCommand(mainModel, I2CBoards);

            PrintADQ63And153SettingInfo();
        }

        private void PrintADQ63And153SettingInfo()
        {
            try
            {
                // A missing settings file prints nothing; otherwise its full path is shown and
                // every stored entry gets a line with its serial number.
                if (SettingManager.ExistsFile(Properties.Settings.Default.ADQ63_153_Settings_Path))
                {
                    mainModel.AddInfo($"Found settings for ADQ-63 and ADQ-153:");
                    mainModel.AddInfo(Path.GetFullPath(Properties.Settings.Default.ADQ63_153_Settings_Path));
                    // The file holds a list of ADQ_63_153_Settings serialized as XML.
                    List<ADQ_63_153_Settings> adQ_63_153_Settings = 
                        SettingManager.FromXML<List<ADQ_63_153_Settings>>(SettingManager.LoadFile(Properties.Settings.Default.ADQ63_153_Settings_Path));

                    foreach (var item in adQ_63_153_Settings)
                    {
                        mainModel.AddInfo($"SN: {item.SerialNumber}");
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure while checking, loading or parsing is written as an info line, so
                // construction of the view model still completes.
                this.mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
