// Stand-in for MvvmCross's view-model layer: MvxNotifyPropertyChanged, MvxViewModel with its
// lifecycle, bundles, view-model requests, presentation hints and the view-model locator that
// builds a view model through the IoC and runs its lifecycle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Exceptions;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property) => RaisePropertyChanged(PropertyName(property));

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        /// <summary>
        /// This stub raises the event on the calling thread; the MvvmCross class by default,
        /// through ShouldAlwaysRaiseInpcOnUserInterfaceThread, marshals it to the main thread.
        /// </summary>
        public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs) => PropertyChanged?.Invoke(this, changedArgs);

        /// <summary>An empty property name tells listeners that every property may have changed.</summary>
        public void RaiseAllPropertiesChanged() => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        /// <summary>Assigns and raises only when the value differs; the result tells whether it did.</summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public bool RaiseAndSetIfChanged<T>(ref T backingField, T newValue, [CallerMemberName] string propertyName = null)
            => SetProperty(ref backingField, newValue, propertyName);

        public bool RaiseAndSetIfChanged<T>(ref T backingField, T newValue, Expression<Func<T>> property)
            => SetProperty(ref backingField, newValue, PropertyName(property));

        private static string PropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("The expression must name a property, as in () => Name", nameof(property));
        }
    }

    /// <summary>
    /// This stub's interface stops at ViewAppeared; the MvvmCross interface also has ViewCreated,
    /// ViewAppearing, ViewDisappearing, ViewDisappeared, ViewDestroy, SaveState and an
    /// InitializeTask.
    /// </summary>
    public interface IMvxViewModel
    {
        void Init(IMvxBundle parameters);
        void ReloadState(IMvxBundle state);
        void Prepare();
        Task Initialize();
        void Start();
        void ViewAppeared();
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    /// <summary>
    /// Lifecycle, as the locator runs it: constructor, property injection, InitFromBundle,
    /// Prepare, Prepare(parameter), ReloadFromBundle (only with saved state), Initialize, Start.
    /// </summary>
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public void Init(IMvxBundle parameters) => InitFromBundle(parameters);

        public void ReloadState(IMvxBundle state) => ReloadFromBundle(state);

        protected virtual void InitFromBundle(IMvxBundle parameters)
        {
        }

        protected virtual void ReloadFromBundle(IMvxBundle state)
        {
        }

        /// <summary>
        /// No member of this stub calls SaveStateToBundle, so it never runs here; in MvvmCross,
        /// SaveState calls it to fill the bundle of saved state.
        /// </summary>
        protected virtual void SaveStateToBundle(IMvxBundle bundle)
        {
        }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize() => Task.CompletedTask;

        public virtual void Start()
        {
        }

        public virtual void ViewAppeared()
        {
        }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
        void Write(object toStore);
        T Read<T>() where T : new();
    }

    /// <summary>
    /// String key/value pairs. Write stores an object's public properties as invariant strings;
    /// Read builds a new object from the entries whose keys match its property names.
    /// </summary>
    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        public void Write(object toStore)
        {
            foreach (var property in toStore.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(toStore);
                Data[property.Name] = value == null
                    ? null
                    : TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(value);
            }
        }

        public T Read<T>() where T : new()
        {
            var result = new T();
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                if (!Data.TryGetValue(property.Name, out var text) || text == null)
                    continue;

                property.SetValue(result, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(text));
            }
            return result;
        }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
        }

        public Type ViewModelType { get; set; }

        /// <summary>Null when the navigation passed no parameter bundle.</summary>
        public IDictionary<string, string> ParameterValues { get; set; }

        /// <summary>Null when the navigation passed no presentation bundle.</summary>
        public IDictionary<string, string> PresentationValues { get; set; }

        public static MvxViewModelRequest GetDefaultRequest(Type viewModelType) => new MvxViewModelRequest(viewModelType);
    }

    /// <summary>The request a presenter receives: it carries the view model already built and started.</summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
            : base(viewModelInstance.GetType(), parameterBundle, presentationBundle)
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public abstract class MvxPresentationHint
    {
        protected MvxPresentationHint() : this((MvxBundle)null)
        {
        }

        protected MvxPresentationHint(MvxBundle body)
        {
            Body = body ?? new MvxBundle();
        }

        public MvxBundle Body { get; }
    }

    public interface IMvxViewModelLocator
    {
        Task<IMvxViewModel> Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState);
        Task<IMvxViewModel> Load<TParameter>(Type viewModelType, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState);
    }

    public interface IMvxViewModelLocatorCollection
    {
        IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request);
    }

    /// <summary>Builds the view model through the IoC and runs its lifecycle.</summary>
    public class MvxDefaultViewModelLocator : IMvxViewModelLocator
    {
        public Task<IMvxViewModel> Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState)
            => Run(viewModelType, parameterValues, savedState, null);

        public Task<IMvxViewModel> Load<TParameter>(Type viewModelType, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState)
            => Run(viewModelType, parameterValues, savedState, viewModel =>
            {
                if (!(viewModel is IMvxViewModel<TParameter> withParameter))
                    throw new MvxException($"{viewModelType.FullName} takes no parameter of type {typeof(TParameter).FullName}");
                withParameter.Prepare(param);
            });

        private static async Task<IMvxViewModel> Run(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState, Action<IMvxViewModel> prepareWithParameter)
        {
            if (!(Mvx.IoCProvider.IoCConstruct(viewModelType) is IMvxViewModel viewModel))
                throw new MvxException($"{viewModelType.FullName} is not a view model");

            viewModel.Init(parameterValues ?? new MvxBundle());
            viewModel.Prepare();
            prepareWithParameter?.Invoke(viewModel);
            if (savedState != null)
                viewModel.ReloadState(savedState);
            await viewModel.Initialize();
            viewModel.Start();
            return viewModel;
        }
    }
}
