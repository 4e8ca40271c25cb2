namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientTASView.xaml
    /// </summary>
    public partial class PatientTASView
    {

        /// <summary>
        /// Sets no DataContext and, unlike PatientSelectionView, creates no view model.
        /// </summary>
        public PatientTASView()
        {
            InitializeComponent();
        }
    }
}
