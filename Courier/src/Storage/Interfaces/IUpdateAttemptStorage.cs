/*
 * Saves and reads back a nullable version code and a version name, each through observables.
 */
using System;
using System.Reactive;

namespace Courier.Storage.Interfaces
{
    public interface IUpdateAttemptStorage
    {
        IObservable<Unit> SaveVersionCode(int? versionCode);

        IObservable<int?> GetVersionCode();

        IObservable<Unit> SaveVersionName(string versionName);

        IObservable<string> GetVersionName(); 
    }
}
