namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientAntigenTypingView.xaml
    /// </summary>
    public partial class PatientAntigenTypingView
    {

        /// <summary>
        /// Sets no DataContext and, unlike PatientSelectionView, creates no view model.
        /// </summary>
        public PatientAntigenTypingView()
        {

            InitializeComponent();
        }
    }
}
