/*
 * Shows the connected card's factory signature in a modal pop-up window. It can run only while the
 * main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using System;

namespace PELRERIO.WPF_Components.Commands.ADQ_63_153_Commands
{
	internal class ADQ_63_153_OpenSignatureCommand : Command
	{
		private readonly MainModel mainModel;
		private readonly ADQ_63_153 aDQ_63_153;
		public ADQ_63_153_OpenSignatureCommand(MainModel mainModel, ADQ_63_153 aDQ_63_153)
		{
			this.mainModel = mainModel;
			this.aDQ_63_153 = aDQ_63_153;
		}
		public override bool CanExecute(object parameter)
		{
			return this.mainModel.CurrentState == MainModel.State.Idle;
		}
		public override void Execute(object parameter)
		{
			string title = string.Empty;
			// Only an exact, case-sensitive match on "ADQ-153" selects that header. Every other
			// product family string is shown as ADQ-63.
			if (this.aDQ_63_153.FactorySignature.StringProductFamily.Equals("ADQ-153"))
			{
				title = "ADQ-153";
			}
			else
			{
				title = "ADQ-63";
			}
			FactorySignatureModel model = new FactorySignatureModel(this.aDQ_63_153.BoardInformation) { HeaderContent = title };
			PopUpWindow window = new PopUpWindow() { Title = "Factory Signature", Content = new FactorySignatureView() { DataContext = new FactorySignatureViewModel(model) } };

			// ShowDialog blocks until the user closes the window, so Execute returns only after
			// that.
			window.ShowDialog();
		}
	}
}
