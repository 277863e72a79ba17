/*
 * A bindable product with a code, a display name and a unit cost. All three are fixed by the
 * constructor through private setters, and each setter raises its own change notification.
 * ReturnedProduct builds on it by adding an amount that can change.
 */
using MvvmCross.ViewModels;

namespace Evrinor.Core.ViewModels.Returns
{
    public class ReturnableProduct : MvxNotifyPropertyChanged
    {
        public ReturnableProduct(string code, string name, decimal cost)
        {
            ProductCode = code;
            DisplayName = name;
            CostPerItem = cost;
        }
        
        private string _displayName;
        public string DisplayName
        {
            get { return _displayName; }
            private set
            {
                _displayName = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }

        private string _productCode;
        public string ProductCode
        {
            get { return _productCode; }
            private set
            {
                _productCode = value;
                RaisePropertyChanged(() => ProductCode);
            }
        }
        
        private decimal _costPerItem;
        public decimal CostPerItem
        {
            get { return _costPerItem; }
            private set
            {
                // Stored with its sign as given; ReturnEntryViewModel passes negative costs.
                _costPerItem = value;
                RaisePropertyChanged(() => CostPerItem);
            }
        }
    }
}
