/*
 * Represents one option in a list owned by a MultipleChoiceQuestionViewModel, keeping the option's
 * Selected flag in step with the answer list on the parent's current question. Both commands call
 * UpdateSelectedItem, which matches the option by Id against the question's PossibleOptions and
 * Value. In multi-select mode it toggles this option in the answer list; otherwise it clears the
 * other items' flags and leaves this option as the only answer. Each update then re-validates the
 * parent and marks the question as filled in.
 */
using MvvmCross.ViewModels;
using Evrinor.Core;
using QualaDor.Reporter.Lib.Core.Domain;
using System.Linq;
using MvvmCross.Commands;
using System.Windows.Input;
using Evrinor.Core.Attributes;

namespace Evrinor.Core.ViewModels
{
    [ExcludeResource]
    public class SingleChoiceItemViewModel : BaseViewModel
    {
        private string _multipleChoiceItemDescription;
        private string _id;
        private bool _selected;        

        public MultipleChoiceQuestionViewModel Parent { get; set; }
		   
        public string ItemDescription
        {
            get { return _multipleChoiceItemDescription; }
            set { _multipleChoiceItemDescription = value; RaisePropertyChanged(() => ItemDescription); }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; RaisePropertyChanged(() => Id); }
        }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; RaisePropertyChanged(() => Selected); }
        }

        public ICommand ItemSelected {
            get
            {
                // Flips Selected before syncing the answer. A new command is built on each get,
                // and the handler ignores its item argument.
                return new MvxCommand<SingleChoiceItemViewModel>((item) =>
                {
                    Selected = !Selected;
                    UpdateSelectedItem();
                });
            }
        }

        public ICommand CheckboxSelected
        {
            get
            {
                // Unlike ItemSelected, this leaves Selected unchanged and only syncs the answer,
                // then raises a ViewModelItems change on this item.
                return new MvxCommand<SingleChoiceItemViewModel>((item) =>
                {
                    UpdateSelectedItem();
                    RaisePropertyChanged("ViewModelItems");
                });
            }
        }

        private void UpdateSelectedItem()
        {
            // Parent must be set before either command runs. With no current question or no answer
            // list, nothing changes, not even IsFilledIn.
            if (Parent.CurrentQuestion != null && Parent.CurrentQuestion.Value != null)
            {
                var selectedValue = Parent.CurrentQuestion.Value.FirstOrDefault(x => x.QuestionId == this.Id);
                if (Parent.AllowMultipleSelect)
                {
                    if (selectedValue == null)
                    {
                        var req = Parent.CurrentQuestion.PossibleOptions.FirstOrDefault(x => x.QuestionId == this.Id);
                        Parent.CurrentQuestion.Value.Add(req);
                    }
                    else
                    {
                        Parent.CurrentQuestion.Value.Remove(selectedValue);
                    }
                    
                }
                else
                {
                    foreach (var otherSelectedItem in Parent.Items)
                    {
                        if (otherSelectedItem.Id != this.Id)
                        {
                            otherSelectedItem.Selected = false;
                        }
                    }

                    // After the clear, an already chosen option is added back, so tapping it again
                    // keeps it as the single answer.
                    Parent.CurrentQuestion.Value.Clear();
                    if (selectedValue == null)
                    {
                        var req = Parent.CurrentQuestion.PossibleOptions.FirstOrDefault(x => x.QuestionId == this.Id);
                        Parent.CurrentQuestion.Value.Add(req);
                    }
					else
					{
						Parent.CurrentQuestion.Value.Add(selectedValue);
					}
                }
                Parent.AnswerValid = Parent.ValidateAnswer();
                Parent.CurrentQuestion.IsFilledIn = true;
            }
        }
    }
}
