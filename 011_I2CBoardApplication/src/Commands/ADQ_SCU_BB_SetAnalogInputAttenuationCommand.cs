using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System.Linq;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Class ADQ_SCU_BB_SetAnalogInputAttenuationCommand.
    /// </summary>
    /// <seealso cref="PELRERIO.WPF_Components.Commands.Command" />
    public class ADQ_SCU_BB_SetAnalogInputAttenuationCommand : Command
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
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_SetAnalogInputAttenuationCommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">a dq scu bb.</param>
        /// <param name="aDQ_SCU_BB_AIChannelModel">a dq scu bb ai channel model.</param>
        /// <param name="aDQ_SCU_BB_AIModel">a dq scu bb ai model.</param>
        public ADQ_SCU_BB_SetAnalogInputAttenuationCommand(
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
                aDQ_SCU_BB.SetAnalogInputAttenuation(
                    aDQ_SCU_BB_AIChannelModel.AIChannel,
                    (ADQ_SCU_BB.Attenuation)
                        (aDQ_SCU_BB_AIChannelModel.AttenuationLow ?
                            ADQ_SCU_BB.Attenuation.Low :
                            ADQ_SCU_BB.Attenuation.High));

                if (aDQ_SCU_BB_AIChannelModel.Indexes.Count() == 1)
                {
                    aDQ_SCU_BB_AIModel.Attenuations[aDQ_SCU_BB_AIChannelModel.Indexes.First()] =
                        (ADQ_SCU_BB.Attenuation)
                            (aDQ_SCU_BB_AIChannelModel.AttenuationLow ?
                                ADQ_SCU_BB.Attenuation.Low :
                                ADQ_SCU_BB.Attenuation.High);
                }
                else
                {
                    foreach (var x in aDQ_SCU_BB_AIChannelModel.Indexes)
                    {
                        aDQ_SCU_BB_AIModel.Attenuations[x] =
                            (ADQ_SCU_BB.Attenuation)
                                (aDQ_SCU_BB_AIChannelModel.AttenuationLow ?
                                    ADQ_SCU_BB.Attenuation.Low :
                                    ADQ_SCU_BB.Attenuation.High);
                    }
                }

                aDQ_SCU_BB_AIModel.SyncAttenuation();
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(
                    ExceptionToString.Message(ex));
            }
        }
    }
}
