/*
 * Base for question view models; copies the question input's Id once at construction and exposes
 * it read-only.
 */
using Courier.ViewModels;
using Survey.Models.Basic.Question.Interfaces;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class BaseQuestionViewModel : BaseViewModel
    {
        protected BaseQuestionViewModel(IInput input)
        {
            Id = input.Id;
        }

        public string Id { get; }
    }
}
