/*
 * Base for view models, which call RaisePropertyChanged to report a changed property by name.
 */
using System.ComponentModel;
using System.Security.Permissions;
namespace RelayOutput.ViewModels
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		protected void RaisePropertyChanged(string propertyName)
		{
			// The event is null when nothing is subscribed; raising it then would throw.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
