using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valvobex.DbRepairTool {

	public class Observable : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Sets the current value for a field and raises change notification
		/// </summary>
		public void SetProperty<T>(ref T currentValue, T newValue, [CallerMemberName] string propertyName = null)
		{
			// Notifies even when the value is unchanged.
			currentValue = newValue;
			OnPropertyChanged(propertyName);
		}

		/// <summary>
		/// Raises the PropertyChanged event
		/// </summary>
		private void OnPropertyChanged(string propertyName) {
			// Copied so an unsubscribe between check and call cannot cause a null invocation.
			var handler = PropertyChanged;
			
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
