/*
 * Turns freehand strokes into an SVG file that becomes the question's answer. Each assignment to
 * Strokes flows through a reactive pipeline: null or an empty array sets Input to null, otherwise
 * CreateSvg builds the document and it is wrapped as a FileResult named drawing.svg. A failure
 * inside the pipeline is logged, reported as a localized message on DrawingErrors and also leaves
 * Input null. Input is written only by that binding, after the constructor applies the model's
 * default.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;
using Drawing = Survey.Models.Basic.Question.Drawing;
using FileResult = Survey.Models.Basic.Question.FileResult;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class DrawingViewModel :
        BaseQuestionViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation<FileResult>
    {
        private const string DefaultFileName = "drawing.svg";


        /// <summary>
        /// Each inner array is one continuous stroke; only assigning a new array triggers
        /// regeneration, since [Reactive] notifies on assignment and not when elements change.
        /// </summary>
        [Reactive] public PointF[][] Strokes { get; set; }

        public DrawingViewModel(Drawing drawing, ILoggingService logService = null)
            : base(drawing)
        {
            // When no logging service is injected, the one registered with the Splat service
            // locator is used.
            logService = (logService ?? Locator.Current.GetService<ILoggingService>()).Bind(this);
            // The default holds until Strokes is first set; the initial value that WhenAnyValue
            // emits at once is skipped.
            Input = drawing.Default;

            // Each new Strokes value regenerates the whole SVG from scratch.
            this.WhenAnyValue(x => x.Strokes)
                .Skip(1)
                .Select(strokes =>
                {
                    try
                    {
                        if (strokes == null)
                        {
                            return null;
                        }

                        var data = CreateSvg(strokes);

                        return data != null
                            ? new FileResult(DefaultFileName, data)
                            : null;
                    }
                    catch (Exception e)
                    {
                        // Catching here keeps the binding alive: an exception escaping Select
                        // would end the observable, and later Strokes would no longer reach Input.
                        _drawingErrors.OnNext(AppResources.SurveyDrawingCellSvgError);
                        logService.Error(e, "Svg creation failed.");
                        return null;
                    }
                })
                .BindTo(this, x => x.Input);
        }

        public FileResult Input { get; private set; }

        /// <summary>
        /// A plain Subject does not replay, so only views subscribed at the moment of failure
        /// receive the message.
        /// </summary>
        private readonly ISubject<string> _drawingErrors = new Subject<string>();
        public IObservable<string> DrawingErrors => _drawingErrors.AsObservable();

        private static byte[] CreateSvg(PointF[][] strokes)
        {
            // No strokes yields no file rather than an empty SVG; if strokes exist but every one
            // is an empty array, Min throws and the pipeline's catch reports it.
            if (!strokes.Any())
                return null;

            var minX = strokes.SelectMany(stroke => stroke).Min(point => point.X);
            var minY = strokes.SelectMany(stroke => stroke).Min(point => point.Y);

            var maxX = strokes.SelectMany(stroke => stroke).Max(point => point.X);
            var maxY = strokes.SelectMany(stroke => stroke).Max(point => point.Y);

            // Points are shifted so the minimum lands at 1, and the +2 leaves one unit of margin
            // on each side, half the stroke width of 2; e.g. X from 10 to 30 gives width 22 with
            // points at 1 to 21.
            float width = maxX - minX + 2;
            float height = maxY - minY + 2;

            var builder = new StringBuilder();
            // Numbers are formatted with the invariant culture so decimals use a point whatever
            // the device locale, as SVG requires.
            builder
                .Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>")
                .Append(
                    "<!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">")
                .Append("<svg xmlns=\"http://www.w3.org/2000/svg\" version=\"1.1\" ")
                .AppendFormat("width=\"{0}\" height=\"{1}\" >",
                    width.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    height.ToString(System.Globalization.CultureInfo.InvariantCulture));

            foreach (var stroke in strokes)
            {
                builder.AppendFormat(
                    "<path stroke-linejoin=\"round\" stroke-linecap=\"round\" stroke-width=\"{0}\" stroke=\"#000000\" fill=\"none\" d=\"",
                    2.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The first point of a stroke is an absolute move (M) and each later point a
                // relative line (l) from the previous shifted point; e.g. shifted points (1,1)
                // then (4,5) write "M 1 1 l 3 4".
                var last = PointF.Empty;
                for (var i = 0; i < stroke.Length; i++)
                {
                    var original = stroke.ElementAt(i);
                    var point = new PointF(original.X, original.Y);
                    point.X -= minX - 1;
                    point.Y -= minY - 1;

                    if (i == 0)
                    {
                        builder.AppendFormat("M {0} {1} ",
                            point.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
                            point.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        float x = point.X - last.X;
                        float y = point.Y - last.Y;
                        builder.AppendFormat("l {0} {1} ", x.ToString(System.Globalization.CultureInfo.InvariantCulture),
                            y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }

                    last = point;
                }

                builder.Append("\"/>");
            }

            builder.Append("</svg>");
            // The bytes are UTF-8, matching the encoding declared in the XML header.
            return Encoding.UTF8.GetBytes(builder.ToString());
        }
    }
}
