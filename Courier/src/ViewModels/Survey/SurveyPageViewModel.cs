/*
 * Presents a single survey page by exposing its title, a back command that discards the page and a
 * confirm command that submits it and yields the collected answers. Both commands delegate the
 * work to the page service passed in, and any exception either one throws goes to the survey
 * exception service rather than bringing down the command pipeline. When the logging service or
 * the exception factory is not supplied, it is taken from the Splat locator.
 */
using Courier.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Survey.Models.Basic;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;
using System;
using System.Collections.Generic;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI.Fody.Helpers;
using Courier.Services.Exception;
using EvriNor.Mobile.Core.Services;
using EvriNor.Mobile.Core.Services.Interfaces;
using Akavache;
using Survey.Services;
using Splat;

namespace Courier.ViewModels.Survey
{
    public class SurveyPageViewModel : BaseViewModel, IPagePresentation, IExceptionHandlingViewModel
    {
        public SurveyPageViewModel(
            ISurveyPageService surveyPageService,
            ISurveyExceptionServiceFactory? exceptionServiceFactory = null,
            ILoggingService? logService = null
            )
        {
            // The logging service has to be bound before the exception service is built, because
            // the factory receives it in the Create call below.
            LoggingService = (logService ?? Locator.Current.GetService<ILoggingService>())
                .Bind(this);

            SurveyPageService = surveyPageService;

            ExceptionService = (exceptionServiceFactory ?? Locator.Current.GetService<ISurveyExceptionServiceFactory>())
                .Create(LoggingService);

            // The title is read once here, so later changes to the page title are not reflected.
            Title = SurveyPageService.Page.Title;

            BackCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                return SurveyPageService.Discard();
            });

            ConfirmCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                return SurveyPageService.Submit();
            });

            // Subscribing to ThrownExceptions keeps a failed Discard or Submit from rethrowing
            // through ReactiveUI's default handler; each error is passed to Handle instead.
            BackCommand.ThrownExceptions.Do(e => { SurveyExceptionService.Handle(e); }).Subscribe();

            ConfirmCommand.ThrownExceptions.Do(e => { SurveyExceptionService.Handle(e); }).Subscribe();
        }

        public string? Title { get; }
        public ReactiveCommand<Unit, Unit> BackCommand { get; }
        public ReactiveCommand<Unit, IReadOnlyCollection<Answer>> ConfirmCommand { get; }
        public ISurveyPageService SurveyPageService { get; }
        public ILoggingService LoggingService { get; set; }
        public IExceptionService ExceptionService { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException if ExceptionService has been set to a service that
        /// does not implement ISurveyExceptionService.
        /// </summary>
        private ISurveyExceptionService SurveyExceptionService =>
            (ISurveyExceptionService)ExceptionService;
    }
}
