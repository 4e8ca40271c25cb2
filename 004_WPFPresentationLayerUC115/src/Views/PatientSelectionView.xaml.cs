/*
 * Code-behind that makes its own view model the data context, focuses the specimen box once
 * loaded, and runs that model's OK command on a grid double-click.
 */
using WPF.PresentationLayer.UC115.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF.PresentationLayer.UC115.Views
{
    /// <summary>
    /// Interaction logic for PatientSelectionView.xaml
    /// </summary>
    public partial class PatientSelectionView : UserControl
    {

        private PatientSelectionViewModel _viewModel;

        public PatientSelectionView()
        {
            InitializeComponent();

            _viewModel = new PatientSelectionViewModel();
            DataContext = _viewModel;

        }

        private void DataGrid_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            // Execute is called directly here, so CanExecute is tested first to keep the command's
            // enabling rule.
            if (_viewModel.OKCommand.CanExecute())
            {
                _viewModel.OKCommand.Execute();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtSpecimenUid.Focus();
        }
    }
}
