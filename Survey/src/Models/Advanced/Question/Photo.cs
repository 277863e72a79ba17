/*
 * Photo question whose answer is a collection of FileResult values. Min and Max are optional
 * bounds that the constructor stores without comparing them.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Question;

namespace Survey.Models.Advanced.Question
{
    public class Photo : Input<IReadOnlyCollection<FileResult>>
    {
        public Photo(string id, bool mandatory, int? min, int? max) : base(id, mandatory)
        {
            Min = min;
            Max = max;
        }

        public int? Min { get; }

        public int? Max { get; }
    }
}
