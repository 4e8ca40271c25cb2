namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientABORhView.xaml
    /// </summary>
    public partial class PatientABORhView
    {

        /// <summary>
        /// Sets no DataContext and, unlike PatientSelectionView, creates no view model.
        /// </summary>
        public PatientABORhView()
        {
            InitializeComponent();
        }
    }
}
