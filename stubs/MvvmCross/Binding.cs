// Stand-in for MvvmCross 4.4 data binding (MvvmCross.Binding.BindingContext) as the program uses it:
// the fluent API over a binding context whose DataContext is the source. Source paths follow
// INotifyPropertyChanged (changes from other threads reach the view on the main thread); targets are any property by reflection (nested paths too), events bound to
// ICommand, and two-way NSTextField.StringValue / NSButton.State. Converters are found by name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using AppKit;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxApplicable
    {
        void Apply();
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;
        void DelayBind(Action action);
        void RegisterBinding(object target, IDisposable binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public interface IMvxBindable : IMvxBindingContextOwner, IMvxDataConsumer
    {
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        readonly List<IDisposable> _bindings = new List<IDisposable>();
        readonly List<Action> _delayed = new List<Action>();
        object _dataContext;

        public event EventHandler DataContextChanged;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        // Applied bindings re-attach to the new source; pending DelayBind actions run once; then
        // DataContextChanged is raised.
        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.OfType<MvxBinding>().ToList())
                {
                    binding.SetSource(value);
                }
                var delayed = _delayed.ToList();
                _delayed.Clear();
                foreach (var action in delayed)
                {
                    action();
                }
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DelayBind(Action action)
        {
            if (_dataContext != null)
            {
                action();
            }
            else
            {
                _delayed.Add(action);
            }
        }

        public void RegisterBinding(object target, IDisposable binding)
        {
            _bindings.Add(binding);
            (binding as MvxBinding)?.SetSource(_dataContext);
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
            {
                binding.Dispose();
            }
            _bindings.Clear();
            _delayed.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static void CreateBindingContext(this IMvxBindingContextOwner view, string bindingText = null)
        {
            view.BindingContext = new MvxBindingContext();
        }

        public static void DelayBind(this IMvxBindingContextOwner view, Action bindingAction)
        {
            view.BindingContext.DelayBind(bindingAction);
        }

        public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this IMvxBindingContextOwner contextOwner, TTarget target) where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget>(contextOwner, target);
        }

        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target) where TTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
        }
    }

    public abstract class MvxBaseFluentBindingDescription<TTarget> : IMvxApplicable where TTarget : class
    {
        readonly IMvxBindingContextOwner _owner;
        readonly TTarget _target;
        internal string TargetPath, SourcePath = string.Empty, ConverterName;
        internal object ConverterParameter, CommandParameterValue;
        internal bool HasCommandParameter;

        protected MvxBaseFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            _owner = owner;
            _target = target;
        }

        internal static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var e = expression.Body;
            while (true)
            {
                if (e is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked))
                {
                    e = u.Operand;
                }
                else if (e is MemberExpression m)
                {
                    names.Insert(0, m.Member.Name);
                    e = m.Expression;
                }
                else
                {
                    break;
                }
            }
            return string.Join(".", names);
        }

        public void Apply()
        {
            if (_target == null)
            {
                MvxBinding.Warn("binding target is null (source " + SourcePath + ")");
                return;
            }
            var binding = new MvxBinding(_target, TargetPath, SourcePath, MvxBinding.FindConverter(ConverterName), ConverterParameter, HasCommandParameter, CommandParameterValue);
            _owner.BindingContext.RegisterBinding(_target, binding);
        }
    }

    public class MvxFluentBindingDescription<TTarget> : MvxBaseFluentBindingDescription<TTarget> where TTarget : class
    {
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target) : base(owner, target)
        {
        }

        public MvxFluentBindingDescription<TTarget> For(string targetPropertyName)
        {
            TargetPath = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            TargetPath = PathOf(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> To<TSource>(Expression<Func<TSource, object>> sourceProperty)
        {
            SourcePath = PathOf(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> WithConversion(string converterName, object converterParameter = null)
        {
            ConverterName = converterName;
            ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget> CommandParameter(object parameter)
        {
            HasCommandParameter = true;
            CommandParameterValue = parameter;
            return this;
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : MvxBaseFluentBindingDescription<TTarget> where TTarget : class
    {
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target) : base(owner, target)
        {
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            TargetPath = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            TargetPath = PathOf(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            SourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            SourcePath = PathOf(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            ConverterName = converterName;
            ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter)
        {
            HasCommandParameter = true;
            CommandParameterValue = parameter;
            return this;
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IMvxApplicable where TOwningTarget : class, IMvxBindingContextOwner
    {
        readonly TOwningTarget _owner;
        readonly List<IMvxApplicable> _pending = new List<IMvxApplicable>();

        public MvxFluentBindingDescriptionSet(TOwningTarget bindingContextOwner)
        {
            _owner = bindingContextOwner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(_owner, childTarget);
            _pending.Add(description);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _pending)
            {
                description.Apply();
            }
            _pending.Clear();
        }
    }

    // One applied binding. Never throws out of Apply or updates: problems are written once to stderr.
    internal sealed class MvxBinding : IDisposable
    {
        static readonly HashSet<string> _warned = new HashSet<string>();
        static readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        readonly string[] _sourcePath;
        readonly IMvxValueConverter _converter;
        readonly object _converterParameter, _commandParameter;
        readonly bool _hasCommandParameter;
        readonly object _targetOwner;
        readonly PropertyInfo _targetProperty;
        readonly EventInfo _targetEvent;
        readonly List<Action> _unhook = new List<Action>();
        readonly List<Action> _unhookSource = new List<Action>();
        object _source;
        ICommand _command;
        bool _updatingTarget, _updatingSource, _disposed;

        internal MvxBinding(object target, string targetPath, string sourcePath, IMvxValueConverter converter, object converterParameter, bool hasCommandParameter, object commandParameter)
        {
            _sourcePath = string.IsNullOrEmpty(sourcePath) || sourcePath == "." ? new string[0] : sourcePath.Split('.');
            _converter = converter;
            _converterParameter = converterParameter;
            _hasCommandParameter = hasCommandParameter;
            _commandParameter = commandParameter;
            if (string.IsNullOrEmpty(targetPath))
            {
                targetPath = target is NSButton ? "Activated" : target is NSTextField ? "StringValue" : null;
            }
            if (targetPath == null)
            {
                Warn("no default binding for " + target.GetType().Name);
                return;
            }
            var names = targetPath.Split('.');
            _targetOwner = target;
            for (int i = 0; i < names.Length - 1 && _targetOwner != null; i++)
            {
                _targetOwner = FindProperty(_targetOwner.GetType(), names[i])?.GetValue(_targetOwner);
            }
            var last = names[names.Length - 1];
            _targetEvent = _targetOwner == null ? null : FindEvent(_targetOwner.GetType(), last);
            _targetProperty = _targetOwner == null || _targetEvent != null ? null : FindProperty(_targetOwner.GetType(), last);
            if (_targetEvent != null)
            {
                Hook(_targetOwner, _targetEvent, ExecuteCommand, _unhook);
            }
            else if (_targetProperty == null)
            {
                Warn("target " + target.GetType().Name + "." + targetPath + " not found");
            }
            else if (_targetOwner is NSTextField field && last == "StringValue")
            {
                Hook(field, FindEvent(field.GetType(), "Changed"), () => UpdateSource(field.StringValue), _unhook);
                Hook(field, FindEvent(field.GetType(), "EditingEnded"), () => UpdateSource(field.StringValue), _unhook);
            }
            else if (_targetOwner is NSButton button && last == "State")
            {
                Hook(button, FindEvent(button.GetType(), "Activated"), () => UpdateSource(button.State), _unhook);
            }
        }

        /// <summary>
        /// In this stub each distinct message is written to stderr only once per process.
        /// MvvmCross's binding trace passes every warning on to its trace service each time it
        /// occurs.
        /// </summary>
        internal static void Warn(string message)
        {
            lock (_warned)
            {
                if (_warned.Add(message))
                {
                    Console.Error.WriteLine("[binding] " + message);
                }
            }
        }

        // "Inverse" -> a class named InverseValueConverter (or InverseConverter) in any loaded assembly.
        internal static IMvxValueConverter FindConverter(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (_converters)
            {
                if (!_converters.TryGetValue(name, out var converter))
                {
                    var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                    {
                        try { return a.GetTypes(); }
                        catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
                    }).FirstOrDefault(t => !t.IsAbstract && typeof(IMvxValueConverter).IsAssignableFrom(t) && (t.Name == name + "ValueConverter" || t.Name == name + "Converter") && t.GetConstructor(Type.EmptyTypes) != null);
                    converter = type == null ? null : (IMvxValueConverter)Activator.CreateInstance(type);
                    _converters[name] = converter;
                    if (converter == null)
                    {
                        Warn("converter " + name + " not found");
                    }
                }
                return converter;
            }
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0)
                {
                    return p;
                }
            }
            return null;
        }

        static EventInfo FindEvent(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var e = t.GetEvent(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (e != null)
                {
                    return e;
                }
            }
            return null;
        }

        // Subscribes an action to an event of any delegate type.
        static void Hook(object owner, EventInfo info, Action action, List<Action> unhook)
        {
            if (info == null)
            {
                return;
            }
            Delegate handler = new EventHandler((s, e) => action());
            if (info.EventHandlerType != typeof(EventHandler))
            {
                var parameters = info.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                handler = Expression.Lambda(info.EventHandlerType, Expression.Invoke(Expression.Constant(action)), parameters).Compile();
            }
            info.AddEventHandler(owner, handler);
            unhook.Add(() => info.RemoveEventHandler(owner, handler));
        }

        object CommandParameter => _hasCommandParameter ? _commandParameter : null;

        void ExecuteCommand()
        {
            try
            {
                if (_command != null && _command.CanExecute(CommandParameter))
                {
                    _command.Execute(CommandParameter);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("[binding] command " + string.Join(".", _sourcePath) + " failed: " + ex);
            }
        }

        // Walks the source path; false when a property is missing or an intermediate value is null.
        bool TryGetSource(out object owner, out PropertyInfo property)
        {
            owner = _source;
            property = null;
            for (int i = 0; i < _sourcePath.Length; i++)
            {
                if (owner == null)
                {
                    return false;
                }
                property = FindProperty(owner.GetType(), _sourcePath[i]);
                if (property == null)
                {
                    Warn("source property " + _sourcePath[i] + " not found on " + owner.GetType().Name);
                    return false;
                }
                if (i < _sourcePath.Length - 1)
                {
                    owner = property.GetValue(owner);
                }
            }
            return true;
        }

        internal void SetSource(object source)
        {
            if (_disposed)
            {
                return;
            }
            foreach (var action in _unhookSource)
            {
                action();
            }
            _unhookSource.Clear();
            _source = source;
            var current = source;
            for (int i = 0; i < _sourcePath.Length && current != null; i++)
            {
                var name = _sourcePath[i];
                if (current is INotifyPropertyChanged inpc)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            MvxMainThread.Run(() => SetSource(_source));
                        }
                    };
                    inpc.PropertyChanged += handler;
                    _unhookSource.Add(() => inpc.PropertyChanged -= handler);
                }
                current = i < _sourcePath.Length - 1 ? FindProperty(current.GetType(), name)?.GetValue(current) : null;
            }
            UpdateTarget();
        }

        void UpdateTarget()
        {
            if (_source == null || _updatingSource || (_targetProperty == null && _targetEvent == null))
            {
                return;
            }
            try
            {
                object value = null;
                if (TryGetSource(out var owner, out var property))
                {
                    value = property == null ? owner : property.GetValue(owner);
                }
                else if (owner != null)
                {
                    return;
                }
                if (_targetEvent != null)
                {
                    UpdateCommand(value as ICommand);
                    return;
                }
                var type = _targetProperty.PropertyType;
                if (_converter != null)
                {
                    value = _converter.Convert(value, type, _converterParameter, CultureInfo.CurrentCulture);
                }
                value = MvxConvert.To(value, type);
                _updatingTarget = true;
                _targetProperty.SetValue(_targetOwner, value);
            }
            catch (Exception ex)
            {
                Warn("cannot set " + _targetOwner.GetType().Name + "." + _targetProperty?.Name + " from " + string.Join(".", _sourcePath) + ": " + ex.Message);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        // A button bound to a command that can't execute is disabled.
        void UpdateCommand(ICommand command)
        {
            if (_command == command)
            {
                return;
            }
            _command = command;
            if (_command != null && _targetOwner is NSButton && _targetEvent.Name == "Activated" && !_command.CanExecute(CommandParameter))
            {
                ((NSButton)_targetOwner).Enabled = false;
            }
        }

        void UpdateSource(object targetValue)
        {
            if (_updatingTarget || _source == null || _sourcePath.Length == 0 || !TryGetSource(out var owner, out var property) || owner == null || !property.CanWrite)
            {
                return;
            }
            try
            {
                _updatingSource = true;
                var value = _converter != null ? _converter.ConvertBack(targetValue, property.PropertyType, _converterParameter, CultureInfo.CurrentCulture) : targetValue;
                property.SetValue(owner, MvxConvert.To(value, property.PropertyType));
            }
            catch (Exception)
            {
                // A value the source can't take (e.g. letters for a number) is left out, as MvvmCross does.
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void Dispose()
        {
            _disposed = true;
            foreach (var action in _unhook.Concat(_unhookSource))
            {
                action();
            }
            _unhook.Clear();
            _unhookSource.Clear();
        }
    }
}
