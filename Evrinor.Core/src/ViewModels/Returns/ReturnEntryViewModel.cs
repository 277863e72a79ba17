/*
 * Tallies returned items against an amount paid in. The constructor fills a fixed list of
 * products, each with a code, a name and a negative unit cost, and listens for changes inside any
 * item so the totals refresh. TotalSynthesizedCost sums each item's amount times its cost, plus
 * ExtraReturns. AmountToBePaidOut adds that sum to AmountToBePaidIn, which Init sets from the
 * navigation parameter.
 */
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Evrinor.Core.ViewModels.Returns
{
    public class ReturnEntryViewModel : BaseViewModel
    {

        public ReturnEntryViewModel()
        {
            // Costs are negative, so returned items lower AmountToBePaidOut. For example, 2 items
            // at -0.25 plus 1 at -5.00 give a total of -5.50.
            ReturnItems = new FullyObservableCollection<ReturnedProduct>
            {
                new ReturnedProduct("KRATPLUS","Plus krat", new decimal(-5.00)),
                new ReturnedProduct("FLES","Pet fles 1,5l", new decimal(-0.25)),
                new ReturnedProduct("KRATVOL","Krat bier 24/18/16 vol", new decimal(-3.90)),
                new ReturnedProduct("BIER","Bier fles 0.33cl", new decimal(-0.10)),
                new ReturnedProduct("ZEGEL","Zegelboekje vol", new decimal(-6.00)),
                new ReturnedProduct("BEUG","Grolsch beugel", new decimal(-0.20)),
                new ReturnedProduct("KRAT24LEEG","Krat bier 24 leeg", new decimal(-1.50)),
                new ReturnedProduct("KRAT18LEEG","Krat bier 18 leeg", new decimal(-2.10)),
                new ReturnedProduct("KRAT16LEEG","Krat bier 16 leeg", new decimal(-2.30)),
                new ReturnedProduct("BEUGLEEG","Grolsch beugel krat leeg", new decimal(-0.70)),
                new ReturnedProduct("BAVVOL","Bavaria krat 12 vol", new decimal(-1.95)),
                new ReturnedProduct("BAVLEEG","Bavaria krat 12 leeg", new decimal(-0.75)),
                new ReturnedProduct("FUST","Beertenderfust", new decimal(-5.00)),
                new ReturnedProduct("FUSTKRATVOL","Beertenderfust krat vol (2st)", new decimal(-11.70)),
                new ReturnedProduct("FUSTKRATLEEG","Beertenderfust krat leeg", new decimal(-1.70)),
            };

            // The totals have no backing fields, so each item change reported through
            // ItemPropertyChanged must re-raise both for bound views to refresh.
            ReturnItems.ItemPropertyChanged += (sender, e) =>
            {
                RaisePropertyChanged(() => TotalSynthesizedCost);
                RaisePropertyChanged(() => AmountToBePaidOut);
            };
        }
        
        private readonly string currencyPrefix = "EUR. ";
        
        public FullyObservableCollection<ReturnedProduct> ReturnItems { get; set; }

        private decimal _amountToBePaidIn;
        public decimal AmountToBePaidIn
        {
            get { return _amountToBePaidIn; }
            private set
            {
                _amountToBePaidIn = value;
                RaisePropertyChanged(() => AmountToBePaidIn);
                RaisePropertyChanged(() => AmountToBePaidOut);
            }
        }
        
        private decimal _extraReturns;

        public decimal ExtraReturns
        {
            get { return _extraReturns; }
            private set
            {
                // The input is negated so that a positive entry lowers the total the same way item
                // costs do. For example, setting 4 stores -4, and the getter then returns -4.
                _extraReturns = value * decimal.MinusOne;
                RaisePropertyChanged(() => ExtraReturns);
                RaisePropertyChanged(() => TotalSynthesizedCost);
                RaisePropertyChanged(() => AmountToBePaidOut);
                
            }
        }

        public decimal TotalSynthesizedCost
        {
            get
            {
                return ReturnItems.Sum(item => item.SynthesizedCost) + ExtraReturns;
            }
        }

        public decimal AmountToBePaidOut => AmountToBePaidIn + TotalSynthesizedCost;

        /// <summary>
        /// The double input is cast to decimal. For example, 20.0 paid in with items totalling
        /// -5.50 gives 14.50 to pay out.
        /// </summary>
        public void Init(ReturnEntryViewModelParam amountIn)
        {
            AmountToBePaidIn = (decimal) amountIn.AmountToBePaidInput;
        }
    }
}
