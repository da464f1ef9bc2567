/*
 * Base for commands that open remote acquisition devices. AdqOpenEx copies the non-empty host
 * names or IP addresses from the remote configuration into the list of the factory returned by
 * ADQ_Factory.Factory, sets its auto-search flag and calls OpenRemote. Subclasses decide when
 * AdqOpenEx runs and call InvokeAfterAdqOpenEx once opening is done.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class AdqOpenExCommand : Command
    {
        public delegate void AfterAdqOpenEx();

        protected readonly ConfigRemoteModel remoteConfigModel;
        private readonly AfterAdqOpenEx afterAdqOpenEx;

        public AdqOpenExCommand(ConfigRemoteModel configRemoteModel, AfterAdqOpenEx afterAdqOpenEx)
        {
            this.remoteConfigModel = configRemoteModel;
            this.afterAdqOpenEx = afterAdqOpenEx;
        }

        protected void AdqOpenEx()
        {
            ADQ_Factory factory = ADQ_Factory.Factory;

            foreach (ConfigRemoteModel.StringValue stringValue in remoteConfigModel.HostNameOrIPAddress)
            {
                // Blank rows from the configuration list are skipped, so only filled entries reach
                // the factory.
                if (!String.IsNullOrEmpty(stringValue.Value))
                {
                    factory.HostNameOrIPAddress.Add(stringValue.Value);
                }
            }
            factory.AutoSearchForNetworkDevices = remoteConfigModel.AutoSerchForNetworkDevices;
            factory.OpenRemote();
        }

        protected void InvokeAfterAdqOpenEx()
        {
            // The callback is optional; a null delegate means nothing runs after opening.
            if (afterAdqOpenEx != null)
            {
                afterAdqOpenEx();
            }
        }

        public override abstract bool CanExecute(object parameter);

        public override abstract void Execute(object parameter);
    }
}
