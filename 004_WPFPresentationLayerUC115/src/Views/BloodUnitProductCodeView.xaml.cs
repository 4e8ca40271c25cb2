/*
 * Code-behind of the product-code dialog view; it only loads its XAML.
 */
namespace WPF.PresentationLayer.UC115.Views
{
    public partial class BloodUnitProductCodeView
    {
        public BloodUnitProductCodeView()
        {
            InitializeComponent();
        }
    }
}
