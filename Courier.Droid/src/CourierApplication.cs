/*
 * Android application object that runs dependency registration at startup and then registers
 * itself in Splat's locator as the navigation service. Navigation requests go to the current
 * activity when it implements that service; otherwise they return an observable of false.
 */
using System;
using System.Reactive.Linq;
using Android.App;
using Android.Runtime;
using Courier.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.Droid
{
	[Application]
	public class CourierApplication : Application, INavigationService
	{
		protected CourierApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			DependencyRegistrator.EnsureDependenciesRegistration();
			Locator.CurrentMutable.RegisterConstant<INavigationService>(this);
		}

		public IObservable<bool> Navigate<TViewModel>(TViewModel viewModel = null)
			where TViewModel : class, IPageViewModel => NavigationActivity?.Navigate(viewModel) ?? Observable.Return(false);

		public IObservable<bool> NavigateBack() => NavigationActivity?.NavigateBack() ?? Observable.Return(false);

		/// <summary>
		/// Looked up on every call, so it follows whichever activity is current; null when there is
		/// none or it is not a navigation service.
		/// </summary>
		private INavigationService NavigationActivity => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as INavigationService;
	}
}
