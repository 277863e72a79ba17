/*
 * Represents one attached file by name, with a command that hands this instance to the owner's
 * callback, which does the actual removal.
 */
using System;
using System.Reactive;
using ReactiveUI;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class FileResultViewModel : BaseViewModel
    {
        public FileResultViewModel(string filename, Action<FileResultViewModel> onFileRemove)
        {
            Filename = filename;
            FileRemoveCommand = ReactiveCommand.Create(() =>
            {
                // Passing this lets the owner identify which entry to drop from its own
                // collection.
                onFileRemove.Invoke(this);
            });
        }

        public string Filename { get; }

        public ReactiveCommand<Unit, Unit> FileRemoveCommand { get; }
    }
}
