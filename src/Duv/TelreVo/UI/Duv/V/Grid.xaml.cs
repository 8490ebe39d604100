/*
 * Opens a window bound to a supplied GridVM and places it 30 units right of and below the mouse
 * pointer, adding the main window's offset to the pointer position it reports.
 */
using System.Windows;
using System.Windows.Input;
using TelreVo.UI.Duv.VM;

namespace TelreVo.UI.Duv.V
{
    /// <summary>
    /// Interaction logic for Grid.xaml
    /// </summary>
    public partial class Grid
    {
        public Grid(GridVM gvm)
        {
            DataContext = gvm;
            InitializeComponent();

            Window w = Application.Current.MainWindow;
            Point p = Mouse.GetPosition(w);
            Left = p.X + w.Left + 30;
            Top = p.Y + w.Top + 30;
        }
    }
}
