/*
 * Opens networked devices from the main window and marks the main model Busy while it works, so
 * that Idle-gated commands, this one included, are disabled in the meantime. After the background
 * open, it merges newly found addresses into configRemoteModel.HostNameOrIPAddress, logs the full factory list
 * and runs the after-open callback. Any failure is logged as a message instead.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace PELRERIO.WPF_Components.Commands.AdqOpenExCommands
{
    public class Main_AdqOpenExCommand : AdqOpenExCommand
    {
        private readonly MainModel mainModel;

        public Main_AdqOpenExCommand(ConfigRemoteModel configRemoteModel, AfterAdqOpenEx afterAdqOpenEx, MainModel mainModel) : base(configRemoteModel, afterAdqOpenEx)
        {
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            try
            {
                mainModel.CurrentState = MainModel.State.Busy;
                mainModel.AddInfo("Open remote devices ...");
                mainModel.AddInfo("Auto search for network devices is: " + configRemoteModel.AutoSerchForNetworkDevices.ToString());
                await Task.Run(() => AdqOpenEx());
                // Idle is restored as soon as the open completes, before the merge, and the
                // finally block sets it again so that an exception during the open also returns
                // the model to Idle.
                mainModel.CurrentState = MainModel.State.Idle;
                ADQ_Factory factory = ADQ_Factory.Factory;
                foreach (string address in factory.HostNameOrIPAddress)
                {
                    if (!configRemoteModel.HostNameOrIPAddress.Any(v => v.Value == address))
                    {
                        configRemoteModel.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue(address));
                    }
                }
                mainModel.AddInfo("IPs and Host addresses:");
                // Logs every address the factory reports, including those already in the list, not
                // only the ones just added.
                mainModel.AddInfo(Format.ListToString(factory.HostNameOrIPAddress.ToArray ()));
                InvokeAfterAdqOpenEx();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
            finally
            {
                mainModel.CurrentState = MainModel.State.Idle;
            }
        }
    }
}
