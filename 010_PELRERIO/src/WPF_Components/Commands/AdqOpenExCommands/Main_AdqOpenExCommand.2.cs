/*
 * Opens remote devices for the main window and reports progress in the main model's info log.
 * Execute marks the model Busy, so CanExecute reports false until it ends. It logs the auto-search
 * setting and runs the blocking open on a worker thread. It then merges newly found factory
 * addresses into the configuration list, logs the full address list and runs the after-open
 * callback. Errors are written to the log, and the finally block returns the model to Idle on
 * every path.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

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
                mainModel.AddInfo("Auto search for network devices is: " + remoteConfigModel.AutoSerchForNetworkDevices.ToString());
                await Task.Run(() =>
                {
                    AdqOpenEx();
                });
                mainModel.CurrentState = MainModel.State.Idle;

                ADQ_Factory factory = ADQ_Factory.Factory;
                foreach (string ip in factory.HostNameOrIPAddress)
                {
                    // Addresses already in the configuration are left alone; only new ones are
                    // appended.
                    if (!remoteConfigModel.HostNameOrIPAddress.Any(v => v.Value == ip))
                    {
                        remoteConfigModel.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue(ip));
                    }
                }
                mainModel.AddInfo("IPs and Host addresses:");
                mainModel.AddInfo(Format.ListToString(factory.HostNameOrIPAddress.ToArray()));
                InvokeAfterAdqOpenEx();
            }
            catch(Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
            finally
            {
                mainModel.CurrentState = MainModel.State.Idle;
            }
        }
    }
}
