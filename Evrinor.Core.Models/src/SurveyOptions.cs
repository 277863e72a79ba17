/*
 * Switches for which survey choices are offered, plus two optional extra questions. A new instance
 * starts with the not-found and at-neighbour options on, every other flag false and both questions
 * null.
 */
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Core.Models
{
    public class SurveyOptions
    {
        public SurveyOptions()
        {
            NotFoundEnabled = true;
            HasAtNeighborOptionEnabled = true;
        }

        public bool NotFoundEnabled { get; set; }
        public bool HasAtNeighborOptionEnabled { get; set; }
        public bool HasSignatureOptionEnabled { get; set; }
        public bool HasStoreClosedEnabled { get; set; }
        public bool IsNotAtHomePartOfReturn { get; set; }
        public IQuestion ExtraDoneQuestion { get; set; }
        public IQuestion ExtraNeighbourQuestion { get; set; }
        public bool HasAlcohol { get; set; }
    }
}
