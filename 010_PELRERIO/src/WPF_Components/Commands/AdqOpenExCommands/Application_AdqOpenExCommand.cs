/*
 * Opens networked devices away from the UI thread. It then adds every address the factory reports
 * to the remote-configuration list, skipping addresses already present, and runs the after-open
 * callback. Unlike the main-window variant, it writes no log messages and is never disabled by
 * state.
 */
using PELRERIO.Cards;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Threading.Tasks;
using System.Linq;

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
                // AdqOpenEx runs on the thread pool, and the list updates that follow run after
                // the await on the calling context.
                await Task.Run(() => AdqOpenEx());
                ADQ_Factory factory = ADQ_Factory.Factory;
                foreach (string address in factory.HostNameOrIPAddress)
                {
                    if (!configRemoteModel.HostNameOrIPAddress.Any(v => v.Value == address))
                    {
                        configRemoteModel.HostNameOrIPAddress.Add(new ConfigRemoteModel.StringValue(address));
                    }
                }
                // Reached only when both the open and the merge succeed; any exception skips this
                // call and is discarded by the empty catch.
                InvokeAfterAdqOpenEx();
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }
    }
}
