/*
 * Reads one digital port byte of the BB card into the matching byte view model. The port type (DI,
 * DIO or DO) and the DUT are fixed when the command is built. Execute asks the card for all four
 * DUT bytes of that type and stores only the byte for this command's DUT. There are twelve target
 * view models, one for each pair of the three port types and four DUTs. A port type outside the
 * three throws NotSupportedException before any read.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    class ADQ_CDI_BB_GetDigitalPortsCommand : Command
    {
        #region Initialization

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private readonly ADQ_CDI_BB_DigitalPortsModel aDQ_CDI_BB_DigitalPortsModel;
        /// <summary>
        /// Together with dut, this picks which of the twelve byte view models Execute writes.
        /// </summary>
        private readonly PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType digitalPortType;
        private readonly ADQ_CDI_BB.DUT dut;

        public ADQ_CDI_BB_GetDigitalPortsCommand(
            MainModel mainModel,
            ADQ_CDI_BB aDQ_CDI_BB,
            ADQ_CDI_BB_DigitalPortsModel aDQ_CDI_BB_DigitalPortsModel,
            PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType digitalPortType,
            ADQ_CDI_BB.DUT dut)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.aDQ_CDI_BB_DigitalPortsModel = aDQ_CDI_BB_DigitalPortsModel;
            this.digitalPortType = digitalPortType;
            this.dut = dut;
        }

        #endregion



        #region Command stuff

        public override bool CanExecute(object parameter)
        {
            // Only while MainModel is Idle, so the card is not read while a sweep has set Busy.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // One card read fills all four bytes through the out arguments; only one of them is
            // used afterwards.
            byte dut0 = 0;
            byte dut1 = 0;
            byte dut2 = 0;
            byte dut3 = 0;

            switch (digitalPortType)
            {

                case PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DI:
                    // Reads all four DUT bytes for DI; the three not used are discarded.
                    aDQ_CDI_BB.GetDigitalPorts(PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DI, out dut0, out dut1, out dut2, out dut3);
                    // A DUT value other than Dut0 to Dut3 stores nothing, although the card has
                    // already been read.
                    switch (dut)
                    {
                        case ADQ_CDI_BB.DUT.Dut0:
                            aDQ_CDI_BB_DigitalPortsModel.DIDut0ByteExtViewModel.ByteExtModel.ByteValue = dut0;
                            break;

                        case ADQ_CDI_BB.DUT.Dut1:
                            aDQ_CDI_BB_DigitalPortsModel.DIDut1ByteExtViewModel.ByteExtModel.ByteValue = dut1;
                            break;

                        case ADQ_CDI_BB.DUT.Dut2:
                            aDQ_CDI_BB_DigitalPortsModel.DIDut2ByteExtViewModel.ByteExtModel.ByteValue = dut2;
                            break;

                        case ADQ_CDI_BB.DUT.Dut3:
                            aDQ_CDI_BB_DigitalPortsModel.DIDut3ByteExtViewModel.ByteExtModel.ByteValue = dut3;
                            break;
                    }
                    break;

                case PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DIO:
                    // Same steps as for DI, writing into the DIO view models.
                    aDQ_CDI_BB.GetDigitalPorts(PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DIO, out dut0, out dut1, out dut2, out dut3);
                    switch (dut)
                    {
                        case ADQ_CDI_BB.DUT.Dut0:
                            aDQ_CDI_BB_DigitalPortsModel.DIODut0ByteExtViewModel.ByteExtModel.ByteValue = dut0;
                            break;

                        case ADQ_CDI_BB.DUT.Dut1:
                            aDQ_CDI_BB_DigitalPortsModel.DIODut1ByteExtViewModel.ByteExtModel.ByteValue = dut1;
                            break;

                        case ADQ_CDI_BB.DUT.Dut2:
                            aDQ_CDI_BB_DigitalPortsModel.DIODut2ByteExtViewModel.ByteExtModel.ByteValue = dut2;
                            break;

                        case ADQ_CDI_BB.DUT.Dut3:
                            aDQ_CDI_BB_DigitalPortsModel.DIODut3ByteExtViewModel.ByteExtModel.ByteValue = dut3;
                            break;
                    }
                    break;

                case PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DO:
                    // Same steps as for DI, writing into the DO view models.
                    aDQ_CDI_BB.GetDigitalPorts(PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DO, out dut0, out dut1, out dut2, out dut3);
                    switch (dut)
                    {
                        case ADQ_CDI_BB.DUT.Dut0:
                            aDQ_CDI_BB_DigitalPortsModel.DODut0ByteExtViewModel.ByteExtModel.ByteValue = dut0;
                            break;

                        case ADQ_CDI_BB.DUT.Dut1:
                            aDQ_CDI_BB_DigitalPortsModel.DODut1ByteExtViewModel.ByteExtModel.ByteValue = dut1;
                            break;

                        case ADQ_CDI_BB.DUT.Dut2:
                            aDQ_CDI_BB_DigitalPortsModel.DODut2ByteExtViewModel.ByteExtModel.ByteValue = dut2;
                            break;

                        case ADQ_CDI_BB.DUT.Dut3:
                            aDQ_CDI_BB_DigitalPortsModel.DODut3ByteExtViewModel.ByteExtModel.ByteValue = dut3;
                            break;
                    }
                    break;

                default:
                    // The message quotes the command parameter, not digitalPortType; nothing has
                    // been read from the card when this throws.
                    throw new NotSupportedException($"The Port '{parameter}' can not be read !");
            }

        }

        #endregion



    }


}
