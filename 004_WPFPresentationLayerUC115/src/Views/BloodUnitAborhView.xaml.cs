/*
 * Code-behind for a user control whose only logic is its constructor loading the XAML-defined
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for BloodUnitAboRhView.xaml
    /// </summary>
    public partial class BloodUnitAboRhView : UserControl
    {

        public BloodUnitAboRhView()
        {
            InitializeComponent();

        }
    }
}
