using System;
using System.ComponentModel;

namespace TelreVo.UI.Duv.VM
{
	public class VMBase : System.ComponentModel.INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Always on, so a misspelled name passed to Changed throws instead of silently not
		/// updating.
		/// </summary>
		bool _VerifyPropName = true;

		internal void Changed(string prop)
		{
			if (_VerifyPropName)
				Verify(prop);

			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(prop));
		}

		private void Verify(string propertyName)
		{
			// Verify that the property name matches a real,  
			// public, instance property on this object.
			if (TypeDescriptor.GetProperties(this)[propertyName] == null)

				throw new Exception("Invalid property name: " + propertyName);
		}
	}
}
