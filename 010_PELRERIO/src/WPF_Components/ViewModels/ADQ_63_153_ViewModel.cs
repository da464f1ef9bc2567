/*
 * Builds the settings popup for an ADQ-63 or ADQ-153 card and the view model bound to it. The
 * constructor wraps the card in an ADQ_63_153_Model and picks a block-diagram picture from the
 * card's product family. It then creates one command per action, giving each the same model,
 * MainModel and card, and runs the get-functions command at once. The static callbacks show the
 * popup on a new STA thread that has its own dispatcher. They set MainModel to Idle while the
 * popup is open and to Busy after it closes.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using System;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Threading;



namespace PELRERIO.WPF_Components.ViewModels
{
    public class ADQ_63_153_ViewModel
    {
        /// <summary>
        /// The settings path goes to the save command and both load commands, so all three use the
        /// same file location.
        /// </summary>
        public ADQ_63_153_ViewModel(MainModel mainModel, ADQ_63_153 aDQ_63_153, string ADQ_63_153_Settings_Path, bool blockAdqLink = false, bool skipAcquire = false) 
        {
            ADQ_63_153_Model = new ADQ_63_153_Model(aDQ_63_153, blockAdqLink, skipAcquire);

            System.Windows.Controls.Image ADQ_6XX_153_Image = new System.Windows.Controls.Image();
            ADQ_6XX_153_Image.Width = 80;
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Only an exact, case-sensitive match on "ADQ-153" selects the ADQ-153 picture; any
            // other family string gets the ADQ63 picture. A BitmapImage loads only between
            // BeginInit and EndInit, so both branches must call EndInit after setting UriSource.
            if (aDQ_63_153.FactorySignature.StringProductFamily.Equals("ADQ-153"))
            {
                image.UriSource = new Uri("pack://application:,,,/" + "PELRERIO" + ";component/" + "WPF-Components/Pictures/ADQ153.png");
                image.EndInit();
            }
            else
            {
                image.UriSource = new Uri("pack://application:,,,/" + "PELRERIO" + ";component/" + "WPF-Components/Pictures/ADQ63.png");
                image.EndInit();
            }

            BlockDiagramImgageSource = image;

            // The cast to Command gives access to its parameterless Execute, since
            // ICommand.Execute needs an argument. It runs during construction, before any other
            // command is created.
            ADQ_63_GetFunctionsCommand = new ADQ_63_153_GetFunctionsCommand(mainModel, ADQ_63_153_Model);
            ((Command)ADQ_63_GetFunctionsCommand).Execute();

            // The three bus commands differ only in the BUS value, so each buffer button drives
            // its own bus through the shared model.
            ADQ_63_SetBuffer0Command = new ADQ_63_153_SetBusFunctionCommand(mainModel, ADQ_63_153_Model, aDQ_63_153, ADQ_63_153.BUS.Bus0);
            ADQ_63_SetBuffer1Command = new ADQ_63_153_SetBusFunctionCommand(mainModel, ADQ_63_153_Model, aDQ_63_153, ADQ_63_153.BUS.Bus1);
            ADQ_63_SetBuffer2Command = new ADQ_63_153_SetBusFunctionCommand(mainModel, ADQ_63_153_Model, aDQ_63_153, ADQ_63_153.BUS.Bus2);

            ADQ_63_153_OpenSignatureCommand = new ADQ_63_153_OpenSignatureCommand(mainModel, aDQ_63_153);
            ADQ_63_153_SaveInSettingsCommmand = new ADQ_63_153_SaveInSettingsCommmand(ADQ_63_153_Model, mainModel, ADQ_63_153_Settings_Path);

            ADQ_63_153_LoadDefaultSettingsCommand = new ADQ_63_153_LoadDefaultSettingsCommand(ADQ_63_153_Model, mainModel, aDQ_63_153, ADQ_63_153_Settings_Path);
            ADQ_63_153_LoadSettingsCommand = new ADQ_63_153_LoadSettingsCommand(ADQ_63_153_Model, mainModel, aDQ_63_153, ADQ_63_153_Settings_Path);
        }

        public ADQ_63_153_Model ADQ_63_153_Model { get; private set; }

        public System.Windows.Input.ICommand ADQ_63_GetFunctionsCommand { get; }

        public System.Windows.Input.ICommand ADQ_63_SetBuffer0Command { get; }
        public System.Windows.Input.ICommand ADQ_63_SetBuffer1Command { get; }
        public System.Windows.Input.ICommand ADQ_63_SetBuffer2Command { get; }

        public System.Windows.Input.ICommand ADQ_63_153_OpenSignatureCommand { get; }

        public System.Windows.Input.ICommand ADQ_63_153_SaveInSettingsCommmand { get; }

        public System.Windows.Input.ICommand ADQ_63_153_LoadDefaultSettingsCommand { get; }

        public System.Windows.Input.ICommand ADQ_63_153_LoadSettingsCommand { get; }

        public BitmapImage BlockDiagramImgageSource { get; private set; }

        /// <summary>
        /// Blocks the calling thread until the popup closes, because Join waits for the popup
        /// thread to end. The finally block restores Busy even if the thread fails to start or the
        /// popup throws.
        /// </summary>
        public static void Adq63And153PopupCallback(MainModel mainModel, ADQ_63_153 adq_63_153, string ADQ_63_153_Settings_Path)
        {
            try
            {
                mainModel.CurrentState = MainModel.State.Idle;
                // The window, view and view model are all created inside this lambda, so they
                // belong to the new thread's dispatcher and must not be touched from the calling
                // thread.
                Thread newWindowThread = new Thread(new ThreadStart(() =>
                {
                    PopUpWindow window = new PopUpWindow();
                    window.Title = adq_63_153.FactorySignature.StringProductFamily + " Settings" + ",   SN: " + adq_63_153.FactorySignature.StringSerialNumber;
                    window.Content = new ADQ_63_153_View() { DataContext = new ADQ_63_153_ViewModel(mainModel, adq_63_153, ADQ_63_153_Settings_Path, blockAdqLink: false, skipAcquire: true) };

                    // The queued shutdown is what lets the dispatcher loop on this thread end.
                    // That lets the thread finish and Join return.
                    window.Closed += (sender, e) =>
                    Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

                    window.ShowDialog();
                    Dispatcher.Run();
                }));

                // SetApartmentState must come before Start, because WPF windows require STA.
                // IsBackground keeps this thread from holding the process open at exit.
                newWindowThread.SetApartmentState(ApartmentState.STA);
                newWindowThread.IsBackground = true;
                newWindowThread.Start();
                newWindowThread.Join();
            }
            finally
            {
                mainModel.CurrentState = MainModel.State.Busy;
            }
        }


        /// <summary>
        /// Overload for callers that have no MainModel. It creates a fresh one, so its Idle and
        /// Busy states are seen only by this popup's commands.
        /// </summary>
        public static void Adq63And153PopupCallback(ADQ_63_153 adq_63_153, string ADQ_63_153_Settings_Path)
        {
            MainModel mainModel = new MainModel();
            try
            {
                mainModel.CurrentState = MainModel.State.Idle;
                Thread newWindowThread = new Thread(new ThreadStart(() =>
                {
                    PopUpWindow window = new PopUpWindow();
                    window.Title = adq_63_153.FactorySignature.StringProductFamily + " Settings" + ",   SN: " + adq_63_153.FactorySignature.StringSerialNumber;
                    window.Content = new ADQ_63_153_View() { DataContext = new ADQ_63_153_ViewModel(mainModel, adq_63_153, ADQ_63_153_Settings_Path, blockAdqLink: false, skipAcquire: true) };

                    window.Closed += (sender, e) =>
                    Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

                    window.ShowDialog();
                    Dispatcher.Run();
                }));

                newWindowThread.SetApartmentState(ApartmentState.STA);
                newWindowThread.IsBackground = true;
                newWindowThread.Start();
                newWindowThread.Join();
            }
            finally
            {
                mainModel.CurrentState = MainModel.State.Busy;
            }
        }
    }
}
