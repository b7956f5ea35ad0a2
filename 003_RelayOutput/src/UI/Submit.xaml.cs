/*
 * A WPF window that uses RelayDestinationViewModel as its DataContext. It fetches destinations
 * once the window has loaded, puts focus on the title or the destination list according to the
 * view model's starting view, and accepts a destination on double-click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RelayOutput.ViewModels;

namespace RelayOutput.UI
{
	public partial class Submit : Window
	{
		private readonly RelayDestinationViewModel _relayDestinationViewModel;

		public Submit(RelayDestinationViewModel relayDestinationViewModel)
		{
			InitializeComponent();
			_relayDestinationViewModel = relayDestinationViewModel;
			DataContext = relayDestinationViewModel;

			// The fetch waits for the Loaded event, so it runs only after the window is shown.
			Loaded += (sender, args) => relayDestinationViewModel.GetDestinationsOnInitialLoad();

			if (relayDestinationViewModel.ActiveView == RelayDestinationViewModel.RelayStateGroup.SubmitState)
			{
				PresentationTitle.Focus();
			}
			else if(relayDestinationViewModel.ActiveView == RelayDestinationViewModel.RelayStateGroup.ChangeDestinationState)
			{
				DestinationListBox.Focus();
			}
		}

		private void DestinationListBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			_relayDestinationViewModel.AcceptDestination();
		}
	}
}
