/*
 * Opens pages by id, one or several at a time, and returns observables for closing the last page
 * and for finishing.
 */
using System.Collections.Generic;
using System.Reactive;

namespace Survey.Services.Interfaces
{
    public interface ISurveyNavigator
    {
        void Open(string pageId);

        void Open(IEnumerable<string> pageIds);

        System.IObservable<Unit> CloseLast();

        System.IObservable<Unit> Finish();
    }
}
