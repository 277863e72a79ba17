/*
 * Presents a file question whose answer is a collection of file results, starting as an empty
 * list.
 */
using Courier.ViewModels;
using System.Collections.Generic;
using ReactiveUI.Fody.Helpers;
using File = Survey.Models.Basic.Question.File;
using FileResult = Survey.Models.Basic.Question.FileResult;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class FileViewModel :
        BaseQuestionViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation<IReadOnlyCollection<FileResult>>
    {
        public FileViewModel(File file)
            : base(file)
        {
            Input = new List<FileResult>();
        }

        /// <summary>
        /// To change the answer, assign a new collection; [Reactive] notifies only on assignment,
        /// and the read-only type offers no in-place edits.
        /// </summary>
        [Reactive]
        public IReadOnlyCollection<FileResult> Input { get; set; }
    }
}
