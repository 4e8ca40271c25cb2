/*
 * Code-behind of the specimen review view; it only loads its XAML.
 */
namespace WPF.PresentationLayer.UC115.Views
{
    public partial class SpecimenTabsView
    {
        public SpecimenTabsView()
        {
            InitializeComponent();
        }
    }
}
