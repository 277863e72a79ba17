/*
 * Barcode scan modes; None is first, so it is zero and the default.
 */
namespace Evrinor.Core.Models.ReporterExtensions {
  public enum BarcodeTypes {
    None,
    All1d,
    All2d,
    Code39,
    Code128
  }
}
