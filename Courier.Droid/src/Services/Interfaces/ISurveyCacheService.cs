/*
 * Saves survey component presentations into an Android state bundle and restores them from one,
 * handing restored components to a callback; ClearCache empties whatever the implementation keeps
 * cached.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Survey.Presentation.Interfaces;

namespace Courier.Droid.Services.Interfaces
{
    public interface ISurveyCacheService
    {
        void SaveComponentsState(
            Bundle outState,
            IReadOnlyCollection<IComponentPresentation> componentPresentations);

        void RestoreComponentsState(
            Bundle savedInstanceState,
            IReadOnlyCollection<IComponentPresentation> componentPresentations,
            Action<IComponentPresentation> onRestoration);
        
        void ClearCache();
    }
}
