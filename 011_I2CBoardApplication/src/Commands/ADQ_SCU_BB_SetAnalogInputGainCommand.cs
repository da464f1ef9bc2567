using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System.Collections.Generic;
using System.Linq;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Class ADQ_SCU_BB_SetAnalogInputGainCommand.
    /// </summary>
    /// <seealso cref="PELRERIO.WPF_Components.Commands.Command" />
    public class ADQ_SCU_BB_SetAnalogInputGainCommand : Command
    {
        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;
        /// <summary>
        /// The adq scu bb
        /// </summary>
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        /// <summary>
        /// The adq scu bb ai channel model
        /// </summary>
        private readonly ADQ_SCU_BB_AIChannelModel aDQ_SCU_BB_AIChannelModel;
        /// <summary>
        /// The adq scu bb ai model
        /// </summary>
        private readonly ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_SetAnalogInputGainCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">a dq scu bb.</param>
        /// <param name="aDQ_SCU_BB_AIChannelModel">a dq scu bb ai channel model.</param>
        /// <param name="aDQ_SCU_BB_AIModel">a dq scu bb ai model.</param>
        public ADQ_SCU_BB_SetAnalogInputGainCommand(
            MainModel mainModel,
            ADQ_SCU_BB aDQ_SCU_BB,
            ADQ_SCU_BB_AIChannelModel aDQ_SCU_BB_AIChannelModel,
            ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AIChannelModel = aDQ_SCU_BB_AIChannelModel;
            this.aDQ_SCU_BB_AIModel = aDQ_SCU_BB_AIModel;
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        public override bool CanExecute(object parameter) =>
            mainModel.CurrentState == MainModel.State.Idle;

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            try
            {
                if (aDQ_SCU_BB_AIChannelModel.Indexes.Count() == 1)
                {
                    if (aDQ_SCU_BB_AIChannelModel.SelectedGain == null)
                        return;

                    aDQ_SCU_BB.SetAnalogInputGain(
                        aDQ_SCU_BB_AIChannelModel.AIChannel,
                        (ADQ_SCU_BB.Gain)
                            aDQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue);
                    aDQ_SCU_BB_AIModel.Gains[aDQ_SCU_BB_AIChannelModel.Indexes.First()] =
                        (ADQ_SCU_BB.Gain)aDQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue;
                    aDQ_SCU_BB_AIModel.SyncGains();
                }
                else
                {
                    if (aDQ_SCU_BB_AIChannelModel.SelectedGain == null)
                        return;

                    if (!AllSame(
                            aDQ_SCU_BB_AIModel.Gains.Skip(
                                aDQ_SCU_BB_AIChannelModel.Indexes.First()).Take(
                                    aDQ_SCU_BB_AIChannelModel.Indexes.Count()).ToArray()) ||
                        (ADQ_SCU_BB.Gain)aDQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue !=
                        aDQ_SCU_BB_AIModel.Gains[aDQ_SCU_BB_AIChannelModel.Indexes.First()])
                    {
                        aDQ_SCU_BB.SetAnalogInputGain(
                            aDQ_SCU_BB_AIChannelModel.AIChannel,
                            (ADQ_SCU_BB.Gain)
                                aDQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue);
                        foreach (var x in aDQ_SCU_BB_AIChannelModel.Indexes)
                        {
                            aDQ_SCU_BB_AIModel.Gains[x] =
                                (ADQ_SCU_BB.Gain)
                                    aDQ_SCU_BB_AIChannelModel.SelectedGain.EnumValue;
                        }

                        aDQ_SCU_BB_AIModel.SyncGains();
                    }
                }
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(
                    ExceptionToString.Message(ex));
            }
        }

        /// <summary>
        /// Alls the same.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns><c>true</c> if all same, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">values</exception>
        /// <exception cref="System.ArgumentException">values</exception>
        private static bool AllSame<TEnum>(TEnum[] values)
        {
            if (values == null)
            {
                throw new System.ArgumentNullException(nameof(values));
            }

            if (values.Length < 1)
            {
                throw new System.ArgumentException(nameof(values));
            }

            TEnum firstElem = values[0];
            foreach (TEnum item in values)
            {
                if (!EqualityComparer<TEnum>.Default.Equals(item, firstElem))
                    return false;
            }

            return true;
        }
    }
}
