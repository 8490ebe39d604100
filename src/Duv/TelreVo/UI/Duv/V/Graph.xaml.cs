/*
 * Gives the Graph control a fresh GraphVM as its data context when it is built.
 */
using System.Windows.Controls;
using TelreVo.UI.Duv.VM;

namespace TelreVo.UI.Duv.V
{
    /// <summary>
    /// Interaction logic for Graph.xaml
    /// </summary>
    public partial class Graph : UserControl
    {
        public Graph()
        {
            InitializeComponent();
            DataContext = new GraphVM();
        }
    }
}
