/*
 * Keeps the loaded datum in static state and raises TheDatumChanged when it is replaced. Load
 * publishes datum.thing only when katum.load reports success, and Reset clears it.
 */
using System;
using TelreVo.Datum.Abstract;
using TelreVo.Datum.Atum;
using System.ComponentModel;

namespace TelreVo.UI.Duv.M
{
	public static class DataSource
	{
		public static void Reset()
		{
			TheDatum = null;
		}

		public static void Load(string fileName, Action<int> progressOnePercent)
		{
			if (katum.load(fileName, new atum(), true, null, progressOnePercent))
				TheDatum = datum.thing;
		}

		static katum<string> _TheDatum;
		public static katum<string> TheDatum
		{
			get { return _TheDatum; }
			set
			{
				// Assigning the same value raises no event. The event has a null sender and a null
				// property name, which in WPF means every property changed.
				if ((katum)_TheDatum == (katum)value)
					return;

				_TheDatum = value;
				if (TheDatumChanged != null)
					TheDatumChanged(null, new PropertyChangedEventArgs(null));
			}
		}

		public static event PropertyChangedEventHandler TheDatumChanged;
	}
}
