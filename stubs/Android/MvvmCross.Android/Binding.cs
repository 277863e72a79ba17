// Stand-in for MvvmCross data binding on Android: the binding context of a view (its data context,
// the view model), fluent binding sets (CreateBindingSet, Bind, For, To, Mode, Apply) and
// BindingInflate, which inflates a layout and binds each view's MvxBind pairs of the simple
// "Target Path" form ("Text Name; Click Save"), or "Target Converter(Path)" with the value converter
// that MvvmCross names so (the class ConverterValueConverter or ConverterConverter). A binding sets
// its target from the view-model path (a.b.c; "." is the data context itself) and again whenever a
// property on the path changes (a property that fails to read gives no value); a text field's
// Text, a check box's Checked and a list's or spinner's SelectedItem also write back, and Click runs
// the bound command. Views are updated on the main loop.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.UI;

namespace MvvmCross.Binding
{
    /// <summary>
    /// Fluent descriptions and BindingInflate both produce MvxPathBinding instances that are
    /// registered on a view's MvxBindingContext. Registration, and each new DataContext, call
    /// SetSource. SetSource walks the path again, resubscribes to PropertyChanged along it, and
    /// sets the target unless the mode is OneWayToSource or the source is null. Changes made on the
    /// target go back through WriteBack, which the _updating flag silences while the binding itself
    /// is setting the target.
    /// </summary>
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    /// <summary>One target property kept in step with one view-model path.</summary>
    public sealed class MvxPathBinding : IDisposable
    {
        private static readonly ConcurrentDictionary<string, IMvxValueConverter> Converters = new ConcurrentDictionary<string, IMvxValueConverter>();
        private readonly object _target;
        private readonly string _targetName;
        private readonly string[] _path;
        private readonly IMvxValueConverter _converter;
        private readonly MvxBindingMode _mode;
        private readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private object _source;
        private bool _updating;
        private Action _unsubscribe;

        public MvxPathBinding(object target, string targetName, string path, MvxBindingMode mode)
        {
            _target = target;
            _targetName = targetName;
            // Only a whole "Converter(Path)" is recognised here. MvvmCross's binding text also
            // accepts comma-separated options such as Converter=, ConverterParameter=,
            // FallbackValue= and Mode=, which this stub would read as part of the path.
            var call = Regex.Match(path ?? string.Empty, @"^(\w+)\((.*)\)$");
            if (call.Success)
            {
                _converter = Converters.GetOrAdd(call.Groups[1].Value, FindConverter);
                path = call.Groups[2].Value.Trim();
            }

            _path = string.IsNullOrEmpty(path) || path == "." ? Array.Empty<string>() : path.Split('.');
            _mode = mode;
            if (target is View view && targetName == "Click")
            {
                view.Click += OnClick;
                _unsubscribe = () => view.Click -= OnClick;
            }
            else if (mode == MvxBindingMode.Default || mode == MvxBindingMode.TwoWay)
            {
                // Only Default and TwoWay listen to the target, so a OneWayToSource binding here
                // neither sets the target nor sends its changes back. In MvvmCross, that mode
                // carries target changes to the view model.
                SubscribeToTarget();
            }
        }

        /// <summary>The target's own changes that go back to the view model.</summary>
        private void SubscribeToTarget()
        {
            switch (_target)
            {
                case EditText text when _targetName == "Text":
                    EventHandler<Android.Text.AfterTextChangedEventArgs> edited = (sender, e) => WriteBack(text.Text);
                    text.AfterTextChanged += edited;
                    _unsubscribe = () => text.AfterTextChanged -= edited;
                    break;
                case CompoundButton button when _targetName == "Checked":
                    EventHandler<CompoundButton.CheckedChangeEventArgs> toggled = (sender, e) => WriteBack(e.IsChecked);
                    button.CheckedChange += toggled;
                    _unsubscribe = () => button.CheckedChange -= toggled;
                    break;
                case MvxSpinner spinner when _targetName == "SelectedItem":
                    EventHandler<AdapterView.ItemSelectedEventArgs> picked = (sender, e) => WriteBack(spinner.Adapter.GetRawItem(e.Position));
                    spinner.ItemSelected += picked;
                    _unsubscribe = () => spinner.ItemSelected -= picked;
                    break;
                case MvxListView list when _targetName == "SelectedItem":
                    EventHandler<AdapterView.ItemClickEventArgs> clicked = (sender, e) => WriteBack(list.Adapter.GetRawItem(e.Position));
                    ((ListView)list).ItemClick += clicked;
                    _unsubscribe = () => ((ListView)list).ItemClick -= clicked;
                    break;
            }
        }

        /// <summary>Takes the source (the data context) and sets the target from it.</summary>
        public void SetSource(object source)
        {
            _source = source;
            Refresh();
        }

        public void Dispose()
        {
            Unsubscribe();
            _unsubscribe?.Invoke();
        }

        private void Refresh()
        {
            Unsubscribe();
            object value = _source;
            foreach (var name in _path)
            {
                if (value == null)
                    break;
                if (value is INotifyPropertyChanged observable && _mode != MvxBindingMode.OneTime)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                            OnMainThread(Refresh);
                    };
                    observable.PropertyChanged += handler;
                    _subscriptions.Add((observable, handler));
                }

                value = ReadProperty(value, name);
            }

            if (_targetName == "Click" || _mode == MvxBindingMode.OneWayToSource || _source == null)
                return;

            _updating = true;
            try
            {
                SetTarget(_converter == null ? value : _converter.Convert(value, typeof(object), null, CultureInfo.CurrentCulture));
            }
            finally
            {
                _updating = false;
            }
        }

        private void SetTarget(object value)
        {
            switch (_targetName)
            {
                case "Visible" when _target is View view:
                    view.Visibility = AsBool(value) ? ViewStates.Visible : ViewStates.Gone;
                    return;
                case "Hidden" when _target is View view:
                    view.Visibility = AsBool(value) ? ViewStates.Gone : ViewStates.Visible;
                    return;
                case "SelectedItem" when _target is MvxSpinner spinner:
                    spinner.SetSelection(spinner.Adapter.GetPosition(value));
                    return;
                case "SelectedItem" when _target is MvxListView:
                    // A list does not show which of its items is selected.
                    return;
            }

            // A target with no such property throws here once the source is set. MvvmCross instead
            // logs a warning that it failed to create the target binding, and carries on without
            // that binding.
            var property = FindProperty(_target.GetType(), _targetName)
                           ?? throw new InvalidOperationException($"{_target.GetType().Name} has no property {_targetName} to bind");
            var converted = Convert(value, property.PropertyType);
            if (!Equals(property.GetValue(_target), converted))
                property.SetValue(_target, converted);
        }

        /// <summary>The app's value converter of that name, as MvvmCross registers them by class name.</summary>
        private static IMvxValueConverter FindConverter(string name) =>
            (IMvxValueConverter)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => assembly.GetExportedTypes())
                .FirstOrDefault(type => !type.IsAbstract && typeof(IMvxValueConverter).IsAssignableFrom(type)
                                        && (type.Name == name + "ValueConverter" || type.Name == name + "Converter"))
                ?? throw new InvalidOperationException($"No value converter {name}"));

        private static bool AsBool(object value) => value is bool b ? b : value is MvxVisibility v ? v == MvxVisibility.Visible : value != null;

        private static object Convert(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value.ToString();
            if (type == typeof(ViewStates))
                return AsBool(value) ? ViewStates.Visible : ViewStates.Gone;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text && string.IsNullOrEmpty(text) && Nullable.GetUnderlyingType(type) != null)
                return null;
            return System.Convert.ChangeType(value, underlying, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The command's CanExecute is checked only when the view is tapped. MvvmCross's click
        /// binding also follows CanExecuteChanged and keeps the view's Enabled in step with it,
        /// which this stub never does.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            var command = Read() as ICommand;
            if (command?.CanExecute(null) == true)
                command.Execute(null);
        }

        /// <summary>A change made on the target goes back to the last property of the path.</summary>
        private void WriteBack(object value)
        {
            if (_updating || _path.Length == 0)
                return;
            var owner = _source;
            foreach (var name in _path.Take(_path.Length - 1))
                owner = ReadProperty(owner, name);
            var property = owner == null ? null : FindProperty(owner.GetType(), _path[^1]);
            if (property?.CanWrite != true)
                return;
            try
            {
                property.SetValue(owner, Convert(value, property.PropertyType));
            }
            catch (FormatException)
            {
            }
        }

        private object Read()
        {
            object value = _source;
            foreach (var name in _path)
                value = ReadProperty(value, name);
            return value;
        }

        /// <summary>A property of the path; one that is missing or throws gives null.</summary>
        private static object ReadProperty(object owner, string name)
        {
            try
            {
                return owner == null ? null : FindProperty(owner.GetType(), name)?.GetValue(owner);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        /// <summary>The public property of that name, the most derived where a subclass hides one.</summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }

            return null;
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
                source.PropertyChanged -= handler;
            _subscriptions.Clear();
        }

        private static void OnMainThread(Action action)
        {
            var looper = Looper.MainLooper;
            if (looper == null || looper.IsCurrentThread)
                action();
            else
                new Handler(looper).Post(action);
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void RegisterBinding(MvxPathBinding binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; }
    }

    /// <summary>Keeps the bindings of a view; a new data context is handed to each of them.</summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxPathBinding> _bindings = new List<MvxPathBinding>();
        private object _dataContext;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.SetSource(value);
            }
        }

        public void RegisterBinding(MvxPathBinding binding)
        {
            _bindings.Add(binding);
            binding.SetSource(_dataContext);
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
                binding.Dispose();
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget owner)
            where TOwningTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(owner);
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<IMvxFluentBindingDescription> _descriptions = new List<IMvxFluentBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            _descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
                _owner.BindingContext.RegisterBinding(description.CreateBinding());
        }
    }

    public interface IMvxFluentBindingDescription
    {
        MvxPathBinding CreateBinding();
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxFluentBindingDescription where TTarget : class
    {
        private readonly TTarget _target;
        private string _targetName;
        private string _path;
        private MvxBindingMode _mode;

        public MvxFluentBindingDescription(TTarget target)
        {
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            _targetName = Path(targetProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetName)
        {
            _targetName = targetName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            _path = Path(sourceProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string path)
        {
            _path = path;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            _mode = mode;
            return this;
        }

        /// <summary>
        /// With no For, any TextView target binds Text, so a Button or CheckBox (both TextViews)
        /// binds Text too. MvvmCross picks a default per view type, such as Click for a Button and
        /// Checked for a CompoundButton.
        /// </summary>
        public MvxPathBinding CreateBinding() => new MvxPathBinding(_target, _targetName ?? (_target is TextView ? "Text" : "Click"), _path, _mode);

        /// <summary>The member chain of an expression such as vm => vm.A.B, as "A.B".</summary>
        private static string Path(Expression body)
        {
            var names = new List<string>();
            while (body is UnaryExpression unary)
                body = unary.Operand;
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }

            return string.Join(".", names);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContextOwner : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
    }

    public static class MvxAndroidBindingContextHelpers
    {
        private const string AppNamespace = "http://schemas.android.com/apk/res-auto";

        public static View BindingInflate(this IMvxAndroidBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => BindingInflate(owner, resourceId, viewGroup, viewGroup != null);

        /// <summary>
        /// Inflates the layout through the owner's inflater and binds each view's MvxBind pairs
        /// to the owner's data context.
        /// </summary>
        public static View BindingInflate(this IMvxAndroidBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = owner switch
            {
                AndroidX.Fragment.App.Fragment fragment => fragment.LayoutInflater,
                Context context => LayoutInflater.From(context),
                View ownerView => LayoutInflater.From(ownerView.Context),
                _ => throw new InvalidOperationException($"{owner.GetType().Name} has no context to inflate with")
            };
            var factory = new BindingFactory(inflater.Factory2, inflater.Context);
            var bindingInflater = inflater.CloneInContext(inflater.Context);
            bindingInflater.Factory2 = factory;
            var view = bindingInflater.Inflate(resourceId, viewGroup, attachToRoot);
            foreach (var (target, bindText) in factory.Bound)
            {
                foreach (var pair in bindText.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                {
                    var parts = pair.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    owner.BindingContext.RegisterBinding(new MvvmCross.Binding.MvxPathBinding(target, parts[0], parts.Length > 1 ? parts[1].Trim() : string.Empty, MvvmCross.Binding.MvxBindingMode.Default));
                }
            }

            return view;
        }

        /// <summary>
        /// Makes each view as the inflater would (the inner factories first) and notes its MvxBind.
        /// </summary>
        private sealed class BindingFactory : Java.Lang.Object, LayoutInflater.IFactory2
        {
            private readonly LayoutInflater.IFactory2 _inner;
            private readonly Context _context;

            public BindingFactory(LayoutInflater.IFactory2 inner, Context context)
            {
                _inner = inner;
                _context = context;
            }

            public List<(View View, string Bind)> Bound { get; } = new List<(View, string)>();

            public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs)
            {
                var view = _inner?.OnCreateView(parent, name, context, attrs)
                           ?? (_context as LayoutInflater.IFactory2)?.OnCreateView(parent, name, context, attrs)
                           ?? Create(name, context, attrs);
                var bind = attrs.GetAttributeValue(AppNamespace, "MvxBind");
                if (!string.IsNullOrWhiteSpace(bind))
                    Bound.Add((view, bind));
                return view;
            }

            private static View Create(string name, Context context, IAttributeSet attrs)
            {
                var type = LayoutInflater.FindViewType(name) ?? throw new InflateException("Binary XML file: Error inflating class " + name);
                var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null)
                                  ?? throw new InflateException($"Binary XML file: Error inflating class {name}: no (Context, IAttributeSet) constructor");
                try
                {
                    return (View)constructor.Invoke(new object[] { context, attrs });
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
        }
    }
}
