/*
 * Single-item storage for a User, with an observable getter.
 */
using Courier.Models;
using System;

namespace Courier.Storage.Interfaces
{
    public interface IUserStorage : ISingleItemStorage<User>
    {
        IObservable<User> Get();
    }
}
