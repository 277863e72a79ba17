/*
 * Holds survey answers as a string-keyed dictionary. The constructor stores the given dictionary
 * reference as is, or null when none is passed, which Parcel treats as no completed survey.
 */
using System.Collections.Generic;

namespace Evrinor.Core.Models
{
    public class SurveyAnswers
    {
        public IDictionary<string, object> Extension { get; set; }

        public SurveyAnswers(IDictionary<string, object> values = null)
        {
            Extension = values;
        }
    }
}
