/*
 * Shows an ADQ-63 board's factory signature in a modal pop-up. Execute wraps the board's
 * BoardInformation in a FactorySignatureModel headed "ADQ-63", binds it through a view model to a
 * FactorySignatureView and opens it in a PopUpWindow. It is allowed only while MainModel is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;
using System.Windows;

namespace I2CBoardApplication.Commands.ADQ_63_Commands
{
	internal class ADQ_63_OpenSignatureCommand : Command
	{
		private readonly MainModel mainModel;
		private readonly ADQ_63_153 aDQ_63;
		public ADQ_63_OpenSignatureCommand(MainModel mainModel, ADQ_63_153 aDQ_63)
		{
			this.mainModel = mainModel;
			this.aDQ_63 = aDQ_63;
		}
		public override bool CanExecute(object parameter)
		{
			return mainModel.CurrentState == MainModel.State.Idle;
		}

		public override void Execute(object parameter)
		{
			FactorySignatureModel factorySignatureModel = new FactorySignatureModel(aDQ_63.BoardInformation) { HeaderContent = "ADQ-63" };
			Window window = new PopUpWindow() { Title = "Factory Signature", Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(factorySignatureModel) } };
			// ShowDialog blocks Execute until the user closes the window, and nothing is read back
			// afterwards.
			window.ShowDialog();
		}
	}
}
