/*
 * Shows a multiple-choice question as a list of selectable items. The base constructor calls
 * Convert, which seeds Value and builds one item per possible option. Each item starts out
 * selected when its QuestionId appears in the chosen list.
 */
using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Attributes;

namespace Evrinor.Core.ViewModels
{
    [ExcludeResource]
    public class MultipleChoiceQuestionViewModel : BaseReporterQuestionViewModel<MultipleChoiceQuestion, IList<SingleChoiceOption>>
    {    
        /// <summary>
        /// Created on first access to Items. Convert adds to it.
        /// </summary>
        private List<SingleChoiceItemViewModel> _viewModelItems;

        /// <summary>
        /// There are three cases. If Value is null and a default exists, the default list is used
        /// and also assigned to Value. If Value is set, it is used as it stands. If both are null,
        /// Value becomes an empty list and no item starts out selected.
        /// </summary>
        protected override void Convert(MultipleChoiceQuestion typeToConvert)
        {
            IList<SingleChoiceOption> singleChoice = null;

            if (typeToConvert.Value == null && typeToConvert.DefaultValue != null)
            {
                singleChoice = typeToConvert.DefaultValue;
                typeToConvert.Value = typeToConvert.DefaultValue;
            }
            else if (typeToConvert.Value != null)
            {
                singleChoice = typeToConvert.Value;
            }
            else
            {
                typeToConvert.Value = new List<SingleChoiceOption>();
            }

            // Items are appended to the list without clearing it first.
            foreach (var item in typeToConvert.PossibleOptions)
            {
                this.Items.Add(new SingleChoiceItemViewModel
                {
                    Parent = this,
                    Selected = SetSelectedValue(singleChoice, item),
                    ItemDescription = item.Text,
                    Id = item.QuestionId
                });
            }

            // Computes AnswerValid from the seeded value. The base constructor recomputes it once
            // Convert returns.
            this.AnswerValid = this.ValidateAnswer();
            RaisePropertyChanged(() => Value);
        }

        public bool AllowMultipleSelect
        {
            get { return this.CurrentQuestion.AllowMultipleSelect; }
        }

        public List<SingleChoiceItemViewModel> Items
        {
            get
            {
                if (_viewModelItems == null)
                {
                    this._viewModelItems = new List<SingleChoiceItemViewModel>();
                }

                return _viewModelItems;
            }
            set
            {
                this._viewModelItems = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// An option counts as selected when any chosen option has the same QuestionId. With a null
        /// list, nothing is selected.
        /// </summary>
        private static bool SetSelectedValue(IList<SingleChoiceOption> singleChoice, SingleChoiceOption item)
        {
            if (singleChoice == null)
            {
                return false;
            }

            return singleChoice.FirstOrDefault(x => x.QuestionId == item.QuestionId) != null;
        }
    }
}
