/*
 * Builds a grid of twelve UBus/UDiff panels for a CDI base board: four DuTs in each of three
 * columns numbered 0 to 2. For every cell, the helper createModelAndCommands makes one
 * CDI_UBusUDiffModel for that DuT and column on the board's base-board I2C path. It also makes a
 * get-single-value command and an open-config-popup command, both bound to that model and the
 * board. The model and both commands come back through out parameters and are handed to a new
 * CDI_UBusUDiffViewModel, which is stored in the property named for the cell.
 */
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;
using System.Windows.Input;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Exposes the board and twelve view models named U_Dut{d}_{c}_ViewModel, where d is the DuT
    /// and c is the column number passed to the model.
    /// </summary>
    public class ADQ_CDI_BB_UBusUDiffModel
    {
        public ADQ_CDI_BB_UBusUDiffModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_BB aDQ_CDI_BB)
        {
            // Must be assigned before the first helper call. Every call passes this.ADQ_CDI_BB and
            // the helper reads its PathBaseBoard, so a null board there would throw a
            // NullReferenceException.
            this.ADQ_CDI_BB = aDQ_CDI_BB;

            //Dut 0
            // Col 0
            CDI_UBusUDiffModel model_0_0_0;
            // Declared without values; the helper assigns all three through out parameters before
            // they are read.
            ICommand getSingleValueINACommand_0_0_0;
            ICommand openConfigPopupINACommand_0_0_0;
            // DuT 0, column 0. No custom header is passed, so the model's header becomes "DuT
            // DUT_0 / #0".
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_0, 0, this.ADQ_CDI_BB, out model_0_0_0, out getSingleValueINACommand_0_0_0, out openConfigPopupINACommand_0_0_0);
            // The view model receives the same model instance that both commands were built on, so
            // the panel and its commands share one model object.
            this.U_Dut0_0_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_0_0_0, getSingleValueINACommand_0_0_0, openConfigPopupINACommand_0_0_0);

            //Dut 1
            // Col 0
            CDI_UBusUDiffModel model_1_0_0;
            ICommand getSingleValueINACommand_1_0_0;
            ICommand openConfigPopupINACommand_1_0_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_1, 0, this.ADQ_CDI_BB, out model_1_0_0, out getSingleValueINACommand_1_0_0, out openConfigPopupINACommand_1_0_0);
            this.U_Dut1_0_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_1_0_0, getSingleValueINACommand_1_0_0, openConfigPopupINACommand_1_0_0);

            //Dut 2
            // Col 0
            CDI_UBusUDiffModel model_2_0_0;
            ICommand getSingleValueINACommand_2_0_0;
            ICommand openConfigPopupINACommand_2_0_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_2, 0, this.ADQ_CDI_BB, out model_2_0_0, out getSingleValueINACommand_2_0_0, out openConfigPopupINACommand_2_0_0);
            this.U_Dut2_0_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_2_0_0, getSingleValueINACommand_2_0_0, openConfigPopupINACommand_2_0_0);

            //Dut 3
            // Col 0
            CDI_UBusUDiffModel model_3_0_0;
            ICommand getSingleValueINACommand_3_0_0;
            ICommand openConfigPopupINACommand_3_0_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_3, 0, this.ADQ_CDI_BB, out model_3_0_0, out getSingleValueINACommand_3_0_0, out openConfigPopupINACommand_3_0_0);
            this.U_Dut3_0_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_3_0_0, getSingleValueINACommand_3_0_0, openConfigPopupINACommand_3_0_0);

            //Dut 0
            // Col 1
            CDI_UBusUDiffModel model_0_1_0;
            ICommand getSingleValueINACommand_0_1_0;
            ICommand openConfigPopupINACommand_0_1_0;
            // The second column starts here: the same four DuTs with num 1. For example,
            // U_Dut1_1_ViewModel's header becomes "DuT DUT_1 / #1".
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_0, 1, this.ADQ_CDI_BB, out model_0_1_0, out getSingleValueINACommand_0_1_0, out openConfigPopupINACommand_0_1_0);
            this.U_Dut0_1_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_0_1_0, getSingleValueINACommand_0_1_0, openConfigPopupINACommand_0_1_0);

            //Dut 1
            // Col 1
            CDI_UBusUDiffModel model_1_1_0;
            ICommand getSingleValueINACommand_1_1_0;
            ICommand openConfigPopupINACommand_1_1_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_1, 1, this.ADQ_CDI_BB, out model_1_1_0, out getSingleValueINACommand_1_1_0, out openConfigPopupINACommand_1_1_0);
            this.U_Dut1_1_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_1_1_0, getSingleValueINACommand_1_1_0, openConfigPopupINACommand_1_1_0);

            //Dut 2
            // Col 1
            CDI_UBusUDiffModel model_2_1_0;
            ICommand getSingleValueINACommand_2_1_0;
            ICommand openConfigPopupINACommand_2_1_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_2, 1, this.ADQ_CDI_BB, out model_2_1_0, out getSingleValueINACommand_2_1_0, out openConfigPopupINACommand_2_1_0);
            this.U_Dut2_1_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_2_1_0, getSingleValueINACommand_2_1_0, openConfigPopupINACommand_2_1_0);

            //Dut 3
            // Col 1
            CDI_UBusUDiffModel model_3_1_0;
            ICommand getSingleValueINACommand_3_1_0;
            ICommand openConfigPopupINACommand_3_1_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_3, 1, this.ADQ_CDI_BB, out model_3_1_0, out getSingleValueINACommand_3_1_0, out openConfigPopupINACommand_3_1_0);
            this.U_Dut3_1_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_3_1_0, getSingleValueINACommand_3_1_0, openConfigPopupINACommand_3_1_0);

            //Dut 0
            // Col 2
            CDI_UBusUDiffModel model_0_2_0;
            ICommand getSingleValueINACommand_0_2_0;
            ICommand openConfigPopupINACommand_0_2_0;
            // Third column, num 2. After this block all twelve get-only properties are set, and
            // nothing outside the constructor can assign them.
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_0, 2, this.ADQ_CDI_BB, out model_0_2_0, out getSingleValueINACommand_0_2_0, out openConfigPopupINACommand_0_2_0);
            this.U_Dut0_2_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_0_2_0, getSingleValueINACommand_0_2_0, openConfigPopupINACommand_0_2_0);

            //Dut 1
            // Col 2
            CDI_UBusUDiffModel model_1_2_0;
            ICommand getSingleValueINACommand_1_2_0;
            ICommand openConfigPopupINACommand_1_2_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_1, 2, this.ADQ_CDI_BB, out model_1_2_0, out getSingleValueINACommand_1_2_0, out openConfigPopupINACommand_1_2_0);
            this.U_Dut1_2_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_1_2_0, getSingleValueINACommand_1_2_0, openConfigPopupINACommand_1_2_0);

            //Dut 2
            // Col 2
            CDI_UBusUDiffModel model_2_2_0;
            ICommand getSingleValueINACommand_2_2_0;
            ICommand openConfigPopupINACommand_2_2_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_2, 2, this.ADQ_CDI_BB, out model_2_2_0, out getSingleValueINACommand_2_2_0, out openConfigPopupINACommand_2_2_0);
            this.U_Dut2_2_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_2_2_0, getSingleValueINACommand_2_2_0, openConfigPopupINACommand_2_2_0);

            //Dut 3
            // Col 2
            CDI_UBusUDiffModel model_3_2_0;
            ICommand getSingleValueINACommand_3_2_0;
            ICommand openConfigPopupINACommand_3_2_0;
            this.createModelAndCommands(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_3, 2, this.ADQ_CDI_BB, out model_3_2_0, out getSingleValueINACommand_3_2_0, out openConfigPopupINACommand_3_2_0);
            this.U_Dut3_2_ViewModel = new CDI_UBusUDiffViewModel(mainModel, model_3_2_0, getSingleValueINACommand_3_2_0, openConfigPopupINACommand_3_2_0);
        }
        /// <summary>
        /// Creates one cell's model and commands, returning all three through out parameters so the
        /// caller can pass them to the view model. Each call creates new objects, so no model or
        /// command is shared between cells.
        /// </summary>
        private void createModelAndCommands(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT dut, uint num, PELRERIO.Cards.ADQ_CDI_BB aDQ_CDI_BB,
           out CDI_UBusUDiffModel model, out ICommand getSingleValueINACommand, out ICommand openConfigPopupINACommand)
        {
            // The model takes the DuT, the column number and the board's base-board path. Its
            // header stays at the generated default because no header text is passed.
            model = new CDI_UBusUDiffModel(dut, num, aDQ_CDI_BB.PathBaseBoard);
            // Both commands get the same model and board, so they act on the same cell.
            getSingleValueINACommand = new CDI_UBus_GetSingleValueINACommand(mainModel, model, aDQ_CDI_BB);
            openConfigPopupINACommand = new CDI_UBus_OpenConfigPopupINACommand(mainModel, model, aDQ_CDI_BB);
        }

        /// <summary>
        /// Set once in the constructor; the private setter keeps other classes from replacing it.
        /// </summary>
        public PELRERIO.Cards.ADQ_CDI_BB ADQ_CDI_BB { get; private set; }

        //U_Bus And U_Diff
        #region U_Bus_and_U_Diff
        //First col
        public CDI_UBusUDiffViewModel U_Dut0_0_ViewModel { get; }
        /// <summary>
        /// Properties are grouped by column, matching the num argument 0, 1 or 2 given to each
        /// model.
        /// </summary>
        public CDI_UBusUDiffViewModel U_Dut1_0_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut2_0_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut3_0_ViewModel { get; }

        //Second col
        public CDI_UBusUDiffViewModel U_Dut0_1_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut1_1_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut2_1_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut3_1_ViewModel { get; }

        //Third col
        public CDI_UBusUDiffViewModel U_Dut0_2_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut1_2_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut2_2_ViewModel { get; }
        public CDI_UBusUDiffViewModel U_Dut3_2_ViewModel { get; }
        #endregion
    }
}
