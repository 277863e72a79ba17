/*
 * String question with a barcode button label and the barcode kinds allowed for scanning.
 */
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Core.Models.ReporterExtensions {
  public class EnhancedStringQuestion : StringQuestion {
    private string _barcodeButtonText = "Klik voor barcode scan";

    public EnhancedStringQuestion() {
      // None is the enum's zero value, so this matches the default.
      EnabledBarcodeTypes =  BarcodeTypes.None;
    }

    public string BarcodeButtonText {
      get => _barcodeButtonText;
      set => _barcodeButtonText = value;
    }

    public BarcodeTypes EnabledBarcodeTypes { get; set; }

  }
}
