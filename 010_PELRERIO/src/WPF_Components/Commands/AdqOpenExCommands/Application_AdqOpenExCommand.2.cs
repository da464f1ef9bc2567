/*
 * Opens remote devices from the given configuration without any busy state or log output. Execute
 * runs the blocking open on a worker thread. Back on the caller's context, it adds to the
 * configuration list each factory address the list does not yet hold, then runs the after-open
 * callback. Any exception ends the command with no further action.
 */
using PELRERIO.WPF_Components.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PELRERIO.WPF_Components.Commands.AdqOpenExCommands
{
    public class Application_AdqOpenExCommand : AdqOpenExCommand
    {
        protected readonly ConfigRemoteModel configRemoteModel;
        private readonly AfterAdqOpenEx afterAdqOpenEx;

        public Application_AdqOpenExCommand(ConfigRemoteModel configRemoteModel, AfterAdqOpenEx afterAdqOpenEx) : base(configRemoteModel, afterAdqOpenEx)
        {
            this.configRemoteModel = configRemoteModel;
            this.afterAdqOpenEx = afterAdqOpenEx;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override async void Execute(object parameter)
        {
            try
            {
                await Task.Run(() =>
                {
                    AdqOpenEx();
                });

                foreach (string ip in Cards.ADQ_Factory.Factory.HostNameOrIPAddress)
                {
                    // Matching by string value keeps an address that is already listed from being
                    // added a second time.
                    if (!configRemoteModel.HostNameOrIPAddress.Any(v => v.Value == ip))
                    {
                        configRemoteModel.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue(ip));
                    }
                }

                InvokeAfterAdqOpenEx();
            }
            catch (Exception)
            {
                //no additional actions
            }
        }
    }
}
