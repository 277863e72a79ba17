/*
 * Pairs any item with a bindable selection flag. Both setters raise PropertyChanged on every
 * assignment, even when the value is unchanged.
 */
using MvvmCross.ViewModels;

namespace Evrinor.Core.PresentableModels
{
    public class SelectableItemWrapper<TItemType> : MvxNotifyPropertyChanged, ICanBeSelected
    {
        private TItemType item;

        private bool isSelected;

        public TItemType Item
        {
            get => this.item;
            set
            {
                this.item = value;
                RaisePropertyChanged(() => Item);
            }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                this.isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
