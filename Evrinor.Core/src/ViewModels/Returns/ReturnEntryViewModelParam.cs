/*
 * Carries the paid-in amount as a double, which ReturnEntryViewModel.Init converts to decimal.
 */
namespace Evrinor.Core.ViewModels.Returns
{
    public class ReturnEntryViewModelParam
    { 
        public double AmountToBePaidInput { get; set; }
    }
}
