/*
 * Exposes a string question's barcode-scanner settings to the view; they exist only when the
 * current question is an EnhancedStringQuestion.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Core.ViewModels
{
    public class StringQuestionViewModel : BaseReporterQuestionViewModel<StringQuestion, string>
    {
        public string BarcodeButtonText
        {
            get
            {
                return this.CurrentQuestion is EnhancedStringQuestion questionWithBarcodeScanner ? questionWithBarcodeScanner.BarcodeButtonText : string.Empty;
            }
        }

        public bool BarcodeEnabled
        {
            get
            {
                // Scanning is enabled only when at least one barcode type is set. A plain
                // StringQuestion gives false here and empty button text.
                return this.CurrentQuestion is EnhancedStringQuestion questionWithBarcodeScanner && questionWithBarcodeScanner.EnabledBarcodeTypes != 0;
            }
        }
    }
}
