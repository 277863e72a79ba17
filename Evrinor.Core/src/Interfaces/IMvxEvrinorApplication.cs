/*
 * Application contract that extends the MvvmCross ones, adding text initialisation and a choice of
 * service implementation by domain.
 */
using MvvmCross.ViewModels;

namespace Evrinor.Core.Interfaces
{
    public interface IMvxEvrinorApplication : IMvxApplication, IMvxViewModelLocatorCollection
    {
        void InitializeText();
        void SetDefaultEvrinorServiceImp();
        void SetEvrinorServiceImp(string domain);
    }
}
