/*
 * Presents a photo question whose Input holds the captured files and starts as an empty list.
 * PhotoCommand only emits CameraArgs carrying this question's Id. Taking the photo and updating
 * Input are left to whoever handles the command's output.
 */
using System.Collections.Generic;
using System.Reactive;
using Courier.Models.Navigation;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Survey.Models.Advanced.Question;
using Survey.Models.Basic.Question;
using Survey.Presentation.Interfaces;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class PhotoViewModel :
        BaseQuestionViewModel,
        IComponentPresentation<IReadOnlyCollection<FileResult>>
    {
        public PhotoViewModel(Photo input) : base(input)
        {
            Input = new List<FileResult>();
            PhotoCommand = ReactiveCommand.Create(() => new CameraArgs(Id));
        }

        [Reactive]
        public IReadOnlyCollection<FileResult> Input { get; set; }

        public ReactiveCommand<Unit, CameraArgs> PhotoCommand { get; }

        public const string DefaultPhotoName = "photo.jpeg";
    }
}
