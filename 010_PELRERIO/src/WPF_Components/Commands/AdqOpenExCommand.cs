/*
 * Shared logic for commands that open remote devices. Subclasses decide when and how to run. They
 * call AdqOpenEx to pass the configured hosts and the auto-search flag to the factory from
 * ADQ_Factory.Factory, which then calls OpenRemote. After that they call InvokeAfterAdqOpenEx to
 * run the optional callback.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;

namespace PELRERIO.WPF_Components.Commands
{
    /// <summary>
    /// Base class for open adq commands.
    /// </summary>
    public abstract class AdqOpenExCommand : Command
    {
        /// <summary>
        /// Function for binding AfterAdqOpenEx method.
        /// </summary>
        /// <returns>No return value.</returns>
        public delegate void AfterAdqOpenEx();
        protected readonly ConfigRemoteModel configRemoteModel;
        private readonly AfterAdqOpenEx afterAdqOpenEx;

        public abstract override bool CanExecute(object parameter);
        public abstract override void Execute(object parameter);
        public AdqOpenExCommand(ConfigRemoteModel configRemoteModel, AfterAdqOpenEx afterAdqOpenEx)
        {
            this.configRemoteModel = configRemoteModel;
            this.afterAdqOpenEx = afterAdqOpenEx;
        }
        protected void AdqOpenEx()
        {
            ADQ_Factory adqFactory = ADQ_Factory.Factory;

            foreach(ConfigRemoteModel.StringValue hostNameOrIPAddress in configRemoteModel.HostNameOrIPAddress)
            {
                // Null or empty host entries are skipped; the rest are added to the factory's own
                // list in the order they appear.
                if (!string.IsNullOrEmpty(hostNameOrIPAddress.Value))
                {
                    adqFactory.HostNameOrIPAddress.Add(hostNameOrIPAddress.Value);
                }
            }

            adqFactory.AutoSearchForNetworkDevices = configRemoteModel.AutoSerchForNetworkDevices;

            // Runs last so the factory already has the hosts and the search flag set above.
            adqFactory.OpenRemote();
        }
        protected void InvokeAfterAdqOpenEx()
        {
            // A null callback is allowed and is simply not called.
            if (!(afterAdqOpenEx is null))
            {
                afterAdqOpenEx.Invoke();
            }
        }
    }
}
