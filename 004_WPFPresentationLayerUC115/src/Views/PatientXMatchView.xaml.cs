namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientXMatchView.xaml
    /// </summary>
    public partial class PatientXMatchView
    {
        /// <summary>
        /// Sets no DataContext and, unlike PatientSelectionView, creates no view model.
        /// </summary>
        public PatientXMatchView()
        {
            InitializeComponent();
        }
    }
}
