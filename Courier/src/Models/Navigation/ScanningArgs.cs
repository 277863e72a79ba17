using System.Collections.Generic;
using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the scanner for the question with the given id. Target lists the barcodes to scan
    /// (null: any one barcode) and Scanned those already scanned.
    /// </summary>
    public class ScanningArgs : INavigationArgs
    {
        public ScanningArgs(string callerId, IReadOnlyCollection<string> target = null, IReadOnlyCollection<string> scanned = null)
        {
            CallerId = callerId;
            Target = target;
            Scanned = scanned;
        }

        public string CallerId { get; }

        public IReadOnlyCollection<string> Target { get; }

        public IReadOnlyCollection<string> Scanned { get; }
    }
}
