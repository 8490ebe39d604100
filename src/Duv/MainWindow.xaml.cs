/*
 * Loads saved settings before the window's controls are built, saves them when the window closes,
 * and once the window has loaded passes a file path to the read view's ReadVM and asks it to read
 * that file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelreVo.UI.Duv.VM;

namespace Duv
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The views read their options from the settings when they are made.
            Settings.Load();
            InitializeComponent();
            Closed += (sender, e) => Settings.Save();
        }

        private string _fileName;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var commandLineArgs = Environment.GetCommandLineArgs();
            // Index 0 is the program's own path, so index 1 is the first user argument; without
            // one, a fixed sample file path is used instead.
            if (commandLineArgs.Length > 1)
            {
                _fileName = commandLineArgs[1];
            }
            else
            {
                _fileName = @"C:\Samples\Samples\Apps\NorthwindExamples\northwind.datum.std";
            }
            var readVM = (ReadVM)ReadView.DataContext;
            readVM.FileName = _fileName;
            readVM.ReadFile(null);
        }
    }
}
