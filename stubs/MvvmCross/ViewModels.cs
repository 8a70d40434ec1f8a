// Stand-in for MvvmCross 4.4 core: view models, commands, navigation requests, app start,
// the presenter/dispatcher contracts, tracing, value converters and the main-thread hook.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Platform.Core
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }

    // Runs an action through the registered main-thread dispatcher, inline when there is none.
    internal static class MvxMainThread
    {
        public static void Run(Action action)
        {
            IMvxMainThreadDispatcher dispatcher;
            if (Mvx.TryResolve(out dispatcher))
            {
                dispatcher.RequestMainThreadAction(action, false);
            }
            else
            {
                action();
            }
        }
    }
}

namespace MvvmCross.Platform.Platform
{
    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
    }
}

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that can't be converted throws out of here. MvvmCross catches the exception
            // and returns MvxBindingConstant.UnsetValue instead.
            return Convert((TFrom)MvxConvert.To(value, typeof(TFrom)), targetType, parameter, culture);
        }

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack((TTo)MvxConvert.To(value, typeof(TTo)), targetType, parameter, culture);
        }
    }

    // Simple value conversion used by bindings, commands and Init parameters: bool <-> enum states,
    // numbers <-> strings, nint/nfloat, nullables; throws when the value can't be converted.
    internal static class MvxConvert
    {
        public static object To(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null || (underlying != null && value is string e && e.Length == 0))
            {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(object) || type.IsInstanceOfType(value))
            {
                return value;
            }
            var t = underlying ?? type;
            var culture = CultureInfo.CurrentCulture;
            if (t == typeof(string))
            {
                return System.Convert.ToString(value, culture);
            }
            if (value is nint n)
            {
                value = (long)n;
            }
            else if (value is NFloat f)
            {
                value = (double)f;
            }
            if (value is string s && (t.IsEnum || t == typeof(bool)) && !long.TryParse(s, out _))
            {
                return t.IsEnum ? Enum.Parse(t, s, true) : bool.Parse(s);
            }
            if (value is Enum || value is bool && t.IsEnum)
            {
                value = System.Convert.ToInt64(value, culture);
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, System.Convert.ToInt64(value, culture));
            }
            if (t == typeof(NFloat))
            {
                return new NFloat(System.Convert.ToDouble(value, culture));
            }
            if (t == typeof(nint))
            {
                return (nint)System.Convert.ToInt64(value, culture);
            }
            return System.Convert.ChangeType(value, t, culture);
        }
    }
}

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel : INotifyPropertyChanged
    {
        void Start();
    }

    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        // Raised on the caller's thread.
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression u ? u.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        /// <summary>
        /// Handlers are invoked directly. MvvmCross, by default, moves this raise onto the UI
        /// thread first.
        /// </summary>
        public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            PropertyChanged?.Invoke(this, changedArgs);
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        // Queued to the main run loop when called from another thread; inline when no UI runs.
        protected void InvokeOnMainThread(Action action)
        {
            MvxMainThread.Run(action);
        }
    }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        // The request goes to the registered IMvxViewDispatcher (the presenter, on the main thread).
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterValuesObject);
        }

        protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null)
        {
            IMvxViewDispatcher dispatcher;
            return Mvx.TryResolve(out dispatcher) && dispatcher.ShowViewModel(new MvxViewModelRequest(viewModelType, MvxViewModelRequest.ToDictionary(parameterValuesObject)));
        }
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        // Called by the view loader after the constructor and any public Init(...).
        public virtual void Start()
        {
        }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues;
        }

        public Type ViewModelType { get; set; }

        public IDictionary<string, string> ParameterValues { get; set; }

        // An anonymous object's public properties (or a string dictionary) as strings.
        public static IDictionary<string, string> ToDictionary(object parameterValuesObject)
        {
            if (parameterValuesObject is IDictionary<string, string> dictionary)
            {
                return new Dictionary<string, string>(dictionary);
            }
            var result = new Dictionary<string, string>();
            if (parameterValuesObject != null)
            {
                foreach (var p in parameterValuesObject.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    result[p.Name] = System.Convert.ToString(p.GetValue(parameterValuesObject), CultureInfo.InvariantCulture);
                }
            }
            return result;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxViewForAttribute : Attribute
    {
        public MvxViewForAttribute(Type viewModel)
        {
            ViewModel = viewModel;
        }

        public Type ViewModel { get; set; }
    }

    public interface IMvxCommand : ICommand
    {
        void Execute();
    }

    public class MvxCommand : IMvxCommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// This event is never raised in this stub, so bound controls don't ask CanExecute again.
        /// MvvmCross raises it through RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        public void Execute()
        {
            Execute(null);
        }
    }

    public class MvxCommand<T> : IMvxCommand
    {
        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// This event is never raised in this stub, as with the non-generic command.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        static T Cast(object parameter)
        {
            return (T)MvvmCross.Platform.Converters.MvxConvert.To(parameter, typeof(T));
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(Cast(parameter));
            }
        }

        public void Execute()
        {
            Execute(null);
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton(appStart);
        }
    }
}

namespace MvvmCross.Core.Views
{
    using MvvmCross.Core.ViewModels;

    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
    }

    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
    }
}
