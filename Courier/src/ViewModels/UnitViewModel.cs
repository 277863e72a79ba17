/*
 * A read-only view model that pairs a unit name with a numeric amount, both fixed at construction.
 */
using EvriNor.Mobile.Core.ViewModels.Interfaces;

namespace Courier.ViewModels
{
    public class UnitViewModel : BaseViewModel
    {
        public UnitViewModel(string name, double amount)
        {
            Name = name;
            Amount = amount;
        }

        public string Name { get; }
        public double Amount { get; }
    }
}
