namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientABSView.xaml
    /// </summary>
    public partial class PatientABSView
    {

        /// <summary>
        /// Sets no DataContext and, unlike PatientSelectionView, creates no view model.
        /// </summary>
        public PatientABSView()
        {
            InitializeComponent();
        }
    }
}
