/*
 * Multiple-choice question whose answer is a collection of chosen options. It holds every offered
 * option, a default selection, and optional Min and Max values.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic.Question
{
    public class MultipleChoice : Input<IReadOnlyCollection<MultipleChoiceOption>>
    {
        public MultipleChoice(string id, bool mandatory, IReadOnlyCollection<MultipleChoiceOption> options,
            IReadOnlyCollection<MultipleChoiceOption> @default, int? min, int? max) : base(id, mandatory)
        {
            Options = options;
            Default = @default;
            Min = min;
            Max = max;
        }

        public IReadOnlyCollection<MultipleChoiceOption> Options { get; }

        public IReadOnlyCollection<MultipleChoiceOption> Default { get; }

        /// <summary>
        /// Min and Max are stored unchecked, both against each other and against the option count.
        /// </summary>
        public int? Min { get; }

        public int? Max { get; }
    }
}
