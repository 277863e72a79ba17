/*
 * Binds the options of a multiple-choice question to rows and turns taps into a new selection list
 * written back to the view model's Input. Options are copied once; each bind reads selection from
 * Input.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels.Survey.Basic.Question;
using Survey.Models.Basic.Question;

namespace Courier.Droid.Views.Survey.Basic
{
    /// <summary>
    /// The options of a multiple-choice question; tapping an option selects or deselects it in the
    /// question's input. When the most options allowed are selected, a new one replaces the oldest.
    /// </summary>
    public class MultipleChoiceOptionAdapter : RecyclerView.Adapter
    {
        private readonly MultipleChoiceViewModel _viewModel;
        private readonly List<MultipleChoiceOption> _options;

        public MultipleChoiceOptionAdapter(MultipleChoiceViewModel viewModel)
        {
            _viewModel = viewModel;
            _options = viewModel.Options.ToList();
        }

        public override int ItemCount => _options.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
            new MultipleChoiceOptionViewHolder(parent, Toggle);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var optionHolder = (MultipleChoiceOptionViewHolder) holder;
            var option = _options[position];
            optionHolder.SetData(option);
            if (_viewModel.Input.Contains(option))
            {
                optionHolder.SetSelected();
            }
            else
            {
                optionHolder.SetUnselected();
            }
        }

        private void Toggle(MultipleChoiceOptionViewHolder holder)
        {
            // A position outside the copied options, such as -1 for a row without one, is ignored.
            var position = holder.AdapterPosition;
            if (position < 0 || position >= _options.Count)
            {
                return;
            }

            var option = _options[position];
            var input = _viewModel.Input.ToList();
            // A selected option is removed, otherwise added. Example: max 2, input [A, B], tapping
            // C drops index 0 and gives [B, C]. A null or non-positive MaxSelected means no limit.
            if (!input.Remove(option))
            {
                if (_viewModel.MaxSelected is { } max && max > 0 && input.Count >= max)
                {
                    input.RemoveAt(0);
                }

                input.Add(option);
            }

            // Input receives a new list, and all rows are rebound because another row may have
            // lost its selection.
            _viewModel.Input = input;
            NotifyDataSetChanged();
        }
    }
}
