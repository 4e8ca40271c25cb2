/*
 * Keeps an editable copy of a pending crossmatch's unit. Setting the unit validates the result
 * again against that unit. The row is dirty when the unit, or the inherited comment or validation,
 * differs from the pending model.
 */
using renrelio.vbecs.BOL;

namespace WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels
{
    /// <summary>
    /// Row for a pending crossmatch; choosing another unit validates the result again.
    /// </summary>
    public class SpecimenXMatchItemViewModel : SpecimenItemViewModel
    {
        private BloodUnitModel _bloodUnitModel;

        public SpecimenXMatchItemViewModel(PendingSpecimenXMatchModel pendingSpecimenXMatchModel) : base(pendingSpecimenXMatchModel)
        {
            if (pendingSpecimenXMatchModel.BloodUnitModel != null) BloodUnitModel = pendingSpecimenXMatchModel.BloodUnitModel.Clone();
            // Assigned again after the unit setter above may have replaced TestValidation with a
            // fresh validation, so a new row starts with the pending model's own validation.
            if (pendingSpecimenXMatchModel.TestValidation != null) TestValidation = pendingSpecimenXMatchModel.TestValidation.Clone();
        }

        public PendingSpecimenXMatchModel PendingSpecimenXMatchModel
        {
            get { return PendingTestModel as PendingSpecimenXMatchModel; }
        }

        public BloodUnitModel BloodUnitModel
        {
            get { return _bloodUnitModel; }
            set
            {
                _bloodUnitModel = value;
                RaisePropertyChanged(() => BloodUnitModel);
                // PendingSpecimenXMatchModel is already set by the base constructor, so this also
                // works during construction.
                TestValidation = PendingSpecimenXMatchModel.Validate(_bloodUnitModel);
            }
        }

        public override bool IsDirty()
        {
            return base.IsDirty() || !Equals(BloodUnitModel, PendingSpecimenXMatchModel.BloodUnitModel);
        }
    }
}
