/*
 * A returnable product with a count, a cost derived from that count, and commands that step the
 * count down or up.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Evrinor.Core.ViewModels.Returns
{
    public class ReturnedProduct : ReturnableProduct
    {
        public ReturnedProduct(string code, string name, decimal cost) : base(code, name, cost)
        {
        }

        private int _amount;
        public int Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                RaisePropertyChanged(() => Amount);
                RaisePropertyChanged(() => SynthesizedCost);
            }
        }
        /// <summary>
        /// Computed on each read as amount times unit cost, e.g. 3 at -0.70 gives -2.10. The Amount
        /// setter raises its change notification.
        /// </summary>
        public decimal SynthesizedCost => _amount * CostPerItem;
        public ICommand SubstractOneCommand => new MvxCommand(() =>
            {
                // Clamped so that stepping down never goes below zero. The public Amount setter
                // itself accepts any value.
                Amount = Math.Max(Amount - 1, 0);
            }
        );
        public ICommand AddOneCommand => new MvxCommand(() =>
            {
                Amount = Amount + 1;
            }
        );
    }
}
