using renrelio.vbecs.BOL;

namespace WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels
{
    /// <summary>
    /// Row for a pending result on the patient specimen; edits go to copies so the pending model is kept for the
    /// dirty check.
    /// </summary>
    public class SpecimenItemViewModel : SelectableTestViewModel
    {
        public SpecimenItemViewModel(IPendingSpecimenTestModel pendingSpecimenTestModel) : base(pendingSpecimenTestModel)
        {
            ReviewComment = pendingSpecimenTestModel.ReviewComment;
            if (pendingSpecimenTestModel.TestValidation != null) TestValidation = pendingSpecimenTestModel.TestValidation.Clone();
        }

        public IPendingSpecimenTestModel PendingSpecimenTestModel
        {
            get { return PendingTestModel as IPendingSpecimenTestModel; }
        }

        public override bool IsDirty()
        {
            return ReviewComment != PendingTestModel.ReviewComment || !Equals(TestValidation, PendingTestModel.TestValidation);
        }
    }
}
