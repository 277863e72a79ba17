/*
 * Single-item storage for Answers, with an observable getter.
 */
using Courier.Models;
using System;

namespace Courier.Storage.Interfaces
{
    public interface IAnswersStorage : ISingleItemStorage<Answers>
    {
        IObservable<Answers> Get();
    }
}
