using System;
using System.Windows;
using System.Windows.Controls;

namespace Duv
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private string _fileName;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The first command-line argument, when present, names the data file; otherwise a
            // fixed sample path is used.
            var commandLineArgs = Environment.GetCommandLineArgs();
            if (commandLineArgs.Length > 1)
            {
                _fileName = commandLineArgs[1];
            }
            else
            {
                _fileName = @"C:\Samples\Samples\Apps\NorthwindExamples\northwind.datum.std";
            }
        }
    }
}
