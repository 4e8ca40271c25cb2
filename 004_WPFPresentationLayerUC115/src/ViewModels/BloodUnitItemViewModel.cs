/*
 * Wraps one pending blood unit test for editing. It takes the blood unit, review comment and
 * validation from the pending model through Clone, and assigns them to its own properties.
 * Assigning a blood unit runs the pending model's Validate again. IsDirty compares the edited
 * values with those still held by the pending model.
 */
using System;
using renrelio.vbecs.BOL;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class BloodUnitItemViewModel : SelectableTestViewModel
    {
        private BloodUnitModel _bloodUnitModel;
        public IPendingBloodUnitTestModel PendingBloodUnitTestModel
        {
            // Uses an as-cast, so this yields null whenever the base PendingTestModel is not an
            // IPendingBloodUnitTestModel.
            get => PendingTestModel as IPendingBloodUnitTestModel;

            set
            {
                PendingTestModel = value;
                RaisePropertyChanged(() => PendingBloodUnitTestModel);
            }
        }

        public BloodUnitModel BloodUnitModel
        {
            get => _bloodUnitModel;
            set
            {
                // Every assignment replaces TestValidation with a fresh Validate result, so any
                // validation set earlier is discarded.
                _bloodUnitModel = value;
                RaisePropertyChanged(() => BloodUnitModel);

                // Re-evaluate rules 
                this.TestValidation = PendingBloodUnitTestModel.Validate(_bloodUnitModel);
            }
        }

        /// <summary>
        /// Prompt for Blood Unit when null
        /// </summary>
        public bool PromptForBloodUnit { get; private set; }

        public BloodUnitItemViewModel(IPendingBloodUnitTestModel pendingBloodUnitModel) : base(pendingBloodUnitModel)
        {
            if (pendingBloodUnitModel == null) throw new ArgumentNullException(nameof(pendingBloodUnitModel));

            // When the pending model has no blood unit, BloodUnitModel stays null and Validate is
            // never called here.
            this.PromptForBloodUnit = (pendingBloodUnitModel.BloodUnitModel == null);

            this.ReviewComment = pendingBloodUnitModel.ReviewComment;
            if(pendingBloodUnitModel.BloodUnitModel != null)
            {
                this.BloodUnitModel = pendingBloodUnitModel.BloodUnitModel.Clone();
            }
            

            // This runs after the BloodUnitModel assignment, so a stored validation overwrites the
            // one Validate just produced.
            if(pendingBloodUnitModel.TestValidation != null)
            {
                this.TestValidation = pendingBloodUnitModel.TestValidation.Clone();
            }
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and otherwise defers to the models' own Equals.
        /// </summary>
        public override bool IsDirty()
        {
            return this.ReviewComment != this.PendingTestModel.ReviewComment ||
                !object.Equals(this.BloodUnitModel, this.PendingBloodUnitTestModel.BloodUnitModel) ||
                !object.Equals(this.TestValidation, this.PendingBloodUnitTestModel.TestValidation);
        }
    }
}
