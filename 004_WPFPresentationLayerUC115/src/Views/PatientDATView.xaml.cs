namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientDATView.xaml
    /// </summary>
    public partial class PatientDATView
    {

        /// <summary>
        /// Sets no DataContext and, unlike PatientSelectionView, creates no view model.
        /// </summary>
        public PatientDATView()
        {
            InitializeComponent();
        }
    }
}
