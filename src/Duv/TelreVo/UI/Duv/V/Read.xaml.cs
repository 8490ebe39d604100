using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using TelreVo.Datum.Atum;
using TelreVo.Datum.Abstract;
using TelreVo.UI.Duv.VM;

namespace TelreVo.UI.Duv.V
{
    /// <summary>
    /// Interaction logic for Read.xaml
    /// </summary>
    public partial class Read : UserControl
    {
        /// <summary>
        /// Holds the load progress bar pbLoad1; its ReadVM does the reading.
        /// </summary>
        public Read()
        {
            InitializeComponent();
            DataContext = new ReadVM();
        }
    }
}
