/*
 * Drives the summary screen that lists the questions already answered and finishes the survey. The
 * list is taken once from the reporter navigator when the view model is constructed. Selecting an
 * entry jumps back to that question. The finish command first checks the delivery service, the
 * navigator and the current questionnaire. It then stores rendered answers for up to three targets
 * in turn: a single parcel, each mapped parcel, and the route. Only after that does it close the
 * fragment host and publish a successful ReporterResultMessage. Any exception is logged and shown
 * as a generic alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using QualaDor.Reporter.Lib.Core.Domain;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Messages;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Service.Refit.ExtensionRenderer;
using MvvmCross;

namespace Evrinor.Core.ViewModels
{
    public class FilledInQuestionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled on first access through DeliveryService.
        /// </summary>
        private IDeliveryService _deliveryService;

        private ObservableCollection<IQuestion> _possibleQuestionnaires;
        private IQuestion _selectedItem;

        public FilledInQuestionsViewModel()
            : base()
        {
            // The list is loaded only here. It is not refreshed later unless FilledInQuestions is
            // assigned again.
            ReloadFilledInQuestions();
        }

        /// <summary>
        /// Resolved from the Mvx container on first use and cached.
        /// </summary>
        public IDeliveryService DeliveryService
        {
            get
            {
                if (_deliveryService == null)
                {
                    _deliveryService = Mvx.Resolve<IDeliveryService>();
                }

                return _deliveryService;
            }
        }

        public ObservableCollection<IQuestion> FilledInQuestions
        {
            get { return _possibleQuestionnaires; }
            set
            {
                _possibleQuestionnaires = value;
                RaisePropertyChanged(() => FilledInQuestions);
            }
        }

        public IQuestion SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// Records the selection, then asks the navigator to show that question, which takes the
        /// user back to edit it.
        /// </summary>
        public virtual ICommand QuestionSelected
        {
            get
            {
                return new MvxCommand<IQuestion>(item =>
                {
                    this.SelectedItem = item;
                    Mvx.Resolve<IReporterNavigationService>().ShowQuestion(item);
                });
            }
        }

        /// <summary>
        /// The store calls are awaited one after another. If any of them throws, the remaining
        /// stores, the fragment close and the success message are all skipped, and the catch block
        /// shows ApplicationExceptionMessage.
        /// </summary>
        public virtual ICommand FinishCurrentSurvey
        {
            get
            {
                return new MvxAsyncCommand(
                        async () =>
                        {
                            try
                            {
                                // This guard resolves the service separately from the cached
                                // DeliveryService property that the store calls below use.
                                if (Mvx.Resolve<IDeliveryService>() == null)
                                {
                                    LogService.Error("Delivery service was null. Cannot continue");
                                    DialogService.Alert(ApplicationExceptionMessage);
                                    return;
                                }

                                var navService = Mvx.Resolve<IReporterNavigationService>();

                                if (navService == null)
                                {
                                    LogService.Error("Reporter Navigation service was null. Cannot continue");
                                    DialogService.Alert(ApplicationExceptionMessage);
                                    return;
                                }


                                var currentQuestionary = navService.CurrentQuestionary;
                                if (currentQuestionary == null)
                                {
                                    LogService.Error("Current Questionary was null. Cannot continue");
                                    DialogService.Alert(ApplicationExceptionMessage);
                                    return;
                                }

                                // Stores answers for the single parcel, passing null where the
                                // per-parcel loop passes each parcel's question IDs.
                                if (!string.IsNullOrWhiteSpace(navService.SingleParcelId))
                                {                                   
                                    await DeliveryService.StoreSurveyAnswers(navService.SingleParcelId, ReporterExtensionRenderer.RenderSurveyAnswers(currentQuestionary, null));
                                }

                                // A mapping with two parcels produces two StoreSurveyAnswers
                                // calls, each rendered with that parcel's own QuestionIDs.
                                if (navService.MultipleParcelMapping != null && navService.MultipleParcelMapping.CountParcels > 0)
                                {
                                    foreach (var item in navService.MultipleParcelMapping.GetAll())
                                    {
                                        await DeliveryService.StoreSurveyAnswers(item.ParcelID, ReporterExtensionRenderer.RenderSurveyAnswers(currentQuestionary, item.QuestionIDs));
                                    }
                                }

                                // Route answers are stored when either the route name or the route
                                // code is non-blank.
                                if (!string.IsNullOrWhiteSpace(navService.RouteName) || !string.IsNullOrWhiteSpace(navService.RouteCode))
                                {
                                    await DeliveryService.StoreRouteSurveyAnswers(ReporterExtensionRenderer.RenderSurveyAnswers(currentQuestionary, null));
                                }

                                // Close all fragments
                                ChangePresentation(new MvxCloseFragmentHostPresentationHint());

                                // Reached only after every store call has succeeded. The true flag
                                // marks the result as successful.
                                MessengerService.Publish(new ReporterResultMessage(this, true));
                            }
                            catch (Exception ex)
                            {
                                LogService.Error("Error while finishing current survey", ex);
                                DialogService.Alert(ApplicationExceptionMessage);
                            }
                        });
            }
        }

        /// <summary>
        /// Replaces the whole collection through the setter, so the view is notified of the change.
        /// </summary>
        private void ReloadFilledInQuestions()
        {
            FilledInQuestions = new ObservableCollection<IQuestion>(Mvx.Resolve<IReporterNavigationService>().GetFilledinQuestions());
        }

        /// <summary>
        /// Both texts come from this view model's own TextSource.
        /// </summary>
        public string Description
        {
            get { return TextSource.GetText("Description"); }
        }

        public string ButtonRightText
        {
            get { return TextSource.GetText("Finish"); }
        }
    }
}
