/*
 * Shows a reporter question's answer as the text its ValueToString returns. Only the forward
 * direction is overridden.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Core.Converters
{
    public class QuestionAnswerConverter : MvxValueConverter<IQuestion, string>
    {
        protected override string Convert(IQuestion value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ValueToString();
        }
    }
}
