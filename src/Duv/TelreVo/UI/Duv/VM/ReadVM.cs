using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using TelreVo.UI.Duv.M;

namespace TelreVo.UI.Duv.VM
{
	/// <summary>
	/// Reads a data file into DataSource and shows progress and timing. Read (DoitCommand) sets
	/// StartTime, swaps the button text to "Cancel" and runs DoWork on a new thread. DoWork calls
	/// DataSource.Load with the FileName setting, then WorkCompleted restores the button, clears
	/// Busy and stamps EndTime. Pressing the button while it reads "Cancel" only sets
	/// _CancelRequested and resets the times. LoadFileCommand takes its file from a dialog and
	/// loads it through Task.Run instead. A half-second DispatcherTimer re-announces the elapsed
	/// time while busy, and loader progress arrives through progressOnePercent.
	/// </summary>
	public class ReadVM : VMBase
	{
		System.ComponentModel.BackgroundWorker _backgroundReader = new System.ComponentModel.BackgroundWorker();

		DateTime _StartTime;
		public DateTime StartTime
		{
			get { return _StartTime; }
			set { if (_StartTime == value) return; _StartTime = value; Changed("StartTime"); Changed("StartTimeMessage"); Changed("TimeSectionVisibility"); }
		}

		public string EllapsedTimeMessage
		{
			get
			{
				// Shows whole seconds since StartTime; for example, 12.6 s displays as "13 sec".
				// Before any start it shows a single space.
				return StartTime != DateTime.MinValue ? (DateTime.Now - _StartTime).TotalSeconds.ToString("N0") + " sec" : " ";
			}
			// The assigned value is ignored. Any assignment just raises the change notice, so
			// bindings re-read the getter; OnRefreshTimer relies on this.
			set
			{
				Changed("EllapsedTimeMessage");
			}
		}

		DateTime _EndTime;
		public DateTime EndTime
		{
			get { return _EndTime; }
			set { if (_EndTime == value) return; _EndTime = value; Changed("EndTime"); Changed("EndTimeMessage"); }
		}

		public string StartTimeMessage { get { return (StartTime != DateTime.MinValue) ? StartTime.ToLongTimeString() : " "; } }
		public string EndTimeMessage { get { return EndTime != DateTime.MinValue ? EndTime.ToLongTimeString() : " "; } }

		bool _ranOnce;
		/// <summary>
		/// ReadFile sets _ranOnce before DoFile assigns StartTime, and StartTime's setter raises
		/// the notice for this property.
		/// </summary>
		public string TimeSectionVisibility { get { return _ranOnce ? "Visible" : "Hidden"; } }

		private DispatcherTimer _ProgressTimer;

		int _LoadProgressInPercent;
		public int LoadProgressInPercent
		{
			get { return _LoadProgressInPercent; }
			// Also notifies the two derived text properties, so "Classes 40%" and "40%" update
			// together.
			set { if (_LoadProgressInPercent == value) return; _LoadProgressInPercent = value; Changed("LoadProgressInPercent"); Changed("Progress2Message"); Changed("sLoadProgressInPercent"); }
		}

		public string sLoadProgressInPercent { get { return string.Format("{0}%", _LoadProgressInPercent); } }
		public string Progress2Message { get { return string.Format("Classes {0}%", LoadProgressInPercent); } }

		int _NoDatums;
		public int NoDatums
		{
			get { return _NoDatums; }
			set { if (_NoDatums == value) return; _NoDatums = value; Changed("NoDatums"); }
		}

		int _NoClasses;
		public int NoClasses
		{
			get { return _NoClasses; }
			set { if (_NoClasses == value) return; _NoClasses = value; Changed("NoClasses"); }
		}

		int _NoLevels;
		public int NoLevels
		{
			get { return _NoLevels; }
			set { if (_NoLevels == value) return; _NoLevels = value; Changed("NoLevels"); }
		}

		int _GraphSize;
		public int GraphSize
		{
			get { return _GraphSize; }
			set { if (_GraphSize == value) return; _GraphSize = value; Changed("GraphSize"); }
		}

		const string _settings_FileName = "Data.Train.FileName";
		public string FileName
		{
			get { return Settings.Get(_settings_FileName, ""); }
			// The value lives in the in-memory Settings dictionary and is written to disk only
			// through Settings.Save.
			set { if (Settings.Get(_settings_FileName, "") == value) return; Settings.Set(_settings_FileName, value); Changed("FileName"); }
		}

		bool _Busy;
		public bool Busy
		{
			get { return _Busy; }
			set { if (_Busy == value) return; _Busy = value; Changed("Busy"); Changed("ProgressVisibility"); }
		}
		public bool NotBusy { get { return !Busy; } }
		public string ProgressVisibility { get { return Busy ? "Visible" : "Hidden"; } }
		public string Progress2Visibility { get { return ProgressVisibility; } }

		string _DoitButtonText = "Read";
		public string DoitButtonText { get { return _DoitButtonText; } set { if (_DoitButtonText == value) return; _DoitButtonText = value; Changed("DoitButtonText"); } }

		public RelayCommand DoitCommand { get; set; }
		public RelayCommand LoadFileCommand { get; set; }
		public RelayCommand LoadFileCommand2 { get; set; }
		public RelayCommand LoadFileCommand3 { get; set; }

		public ReadVM()
		{
			LoadFileCommand = new RelayCommand((x) => LoadDlg(x));
			DoitCommand = new RelayCommand(ReadFile);
			Busy = false;

			// The timer ticks every 500 ms on the creating thread for the life of the object.
			// Ticks do nothing unless Busy is set.
			_ProgressTimer = new DispatcherTimer();
			_ProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
			_ProgressTimer.Tick += OnRefreshTimer;
			_ProgressTimer.Start();

			InitBackgroundWorker();
		}

		void OnRefreshTimer(object o, EventArgs sender)
		{
			if (!Busy)
				return;

			// After a cancel request, the elapsed-time text stops refreshing and keeps its last
			// value.
			if (_CancelRequested)
				return;

			EllapsedTimeMessage = "UpdateMe";
		}

		private void InitBackgroundWorker()
		{
		}

		/// <summary>
		/// Runs DoWork synchronously, then marks the result cancelled if the worker was asked to
		/// cancel.
		/// </summary>
		void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			var worker = sender as System.ComponentModel.BackgroundWorker;

			DoWork();

			if (worker.CancellationPending)
				e.Cancel = true;
		}

		private bool _CancelRequested = false;
		const bool _useThreadingThread = true;
		void DoWork()
		{
			// Cleared at the start of each run, so a cancel from an earlier run does not carry
			// over.
			_CancelRequested = false;

			try
			{
				// Runs on the thread started in DoFile. Progress callbacks, the error box and the
				// WorkCompleted setters all execute on that thread.
				DataSource.Load(FileName, progressOnePercent);
			}
			catch (Exception e)
			{
				System.Windows.MessageBox.Show(e.Message, "Read");
			}
			// Reached after success or failure, because the catch swallows the exception, so Busy
			// and the button are always restored.
			WorkCompleted();
		}

		void progressOnePercent(int percent)
		{
			// Called by the loader with a percentage. Repeated values are dropped by the setter.
			LoadProgressInPercent = percent;
		}

		void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
		}

		void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			WorkCompleted();
		}

		string _orig_button_text = "";
		void WorkCompleted()
		{
			// Restores the text DoFile saved before switching to "Cancel", which is "Read" unless
			// something else changed it.
			DoitButtonText = _orig_button_text;
			Busy = false;
			EndTime = DateTime.Now;
		}

		public void ReadFile(object parameter)
		{
			_ranOnce = true;
			DoFile(false);
		}

		void DoFile(bool isSave)
		{
			// The button text doubles as run state: "Cancel" means a read is running, so this
			// press requests cancellation. StartTime and EndTime are still reset, so the clock
			// restarts from the press.
			var isCancel = DoitButtonText == "Cancel";

			StartTime = DateTime.Now;
			EndTime = DateTime.MinValue;

			if (isCancel)
			{
				_CancelRequested = true;
				return;
			}

			Busy = true;

			_orig_button_text = DoitButtonText;
			DoitButtonText = "Cancel";

			// A plain Thread runs DoWork. New threads are foreground by default, so the process
			// stays alive until the load ends.
			System.Threading.Thread thread = new System.Threading.Thread(DoWork);

			thread.Start();
		}

		public void LoadDlg(object parameter)
		{
			// Re-reads Settings.set before the dialog opens, so keys in the file overwrite
			// in-memory values.
			Settings.Load();

			var dlg = new Microsoft.Win32.OpenFileDialog();

			var result = dlg.ShowDialog();

			// ShowDialog returns a nullable bool. Only an explicit false stops here; a null result
			// carries on.
			if (result == false)
				return;

			string filename = dlg.FileName;

			// Not awaited, so Load shows its own errors; the user's choice is passed as the file
			// name here, not saved into FileName.
			Load(filename, progressOnePercent);
		}

		async Task Load(string fileName, Action<int> progressOnePercent)
		{
			Busy = true;

			// The load runs off the UI thread; Busy is reset on the UI context once it ends, and a
			// failure is shown there.
			try
			{
				await Task.Run(() => DataSource.Load(fileName, progressOnePercent));
			}
			catch (Exception e)
			{
				System.Windows.MessageBox.Show(e.Message, "Load");
			}

			// Runs after success or failure. This path leaves StartTime, EndTime and the button
			// text untouched.
			Busy = false;
		}
	}
}
