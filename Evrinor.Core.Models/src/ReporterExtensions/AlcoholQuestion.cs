/*
 * Obligatory yes/no question on the receiver's age, with the positive and negative options exposed
 * as properties and also added to PossibleOptions in that order.
 */
using System;
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Core.Models.ReporterExtensions {
  public class AlcoholQuestion : MultipleChoiceQuestion {
    public AlcoholQuestion() {
      // The cutoff date is the current local time minus 18 years, fixed when the instance is
      // constructed.
      Description = $"Is de ontvanger minimaal 18 jaar, dus geboren voor {DateTimeOffset.Now.AddYears(-18):dd-MM-yyyy}?";
      Obligatory = true;
      PositiveOption = new SingleChoiceOption {
        QuestionId = "ja",
        Text = "Ja" };
      NegativeOption = new SingleChoiceOption {
        QuestionId = "nee",
        Text = "Nee" };
      PossibleOptions.Add(PositiveOption);
      PossibleOptions.Add(NegativeOption);
    }

    public SingleChoiceOption PositiveOption { get; }
    public SingleChoiceOption NegativeOption { get; }
  }
}
