// Stand-in for MvvmCross 4.4 Mac platform (MvvmCross.Mac.*, MvvmCross.Binding.Mac.Views): bindable
// views and view controllers, the view creator (view model -> controller), the window presenter,
// the main-thread view dispatcher and the setup that registers them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Mac.Views;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.Mac.Views
{
    public class MvxView : NSView, IMvxBindable
    {
        public MvxView()
        {
            this.CreateBindingContext();
        }

        public MvxView(CGRect frameRect) : base(frameRect)
        {
            this.CreateBindingContext();
        }

        public MvxView(IntPtr handle) : base(handle)
        {
            this.CreateBindingContext();
        }

        public MvxView(NSCoder coder) : base(coder)
        {
            this.CreateBindingContext();
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }
    }
}

namespace MvvmCross.Mac.Views
{
    public interface IMvxMacView
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxMacViewCreator
    {
        IMvxMacView CreateView(MvxViewModelRequest request);
    }

    public class MvxEventSourceViewController : NSViewController
    {
        public MvxEventSourceViewController()
        {
        }

        public MvxEventSourceViewController(IntPtr handle) : base(handle)
        {
        }

        public MvxEventSourceViewController(NSCoder coder) : base(coder)
        {
        }

        public MvxEventSourceViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
        {
        }
    }

    public class MvxViewController : MvxEventSourceViewController, IMvxMacView, IMvxBindingContextOwner, IMvxDataConsumer
    {
        public MvxViewController()
        {
            this.CreateBindingContext();
        }

        public MvxViewController(IntPtr handle) : base(handle)
        {
            this.CreateBindingContext();
        }

        public MvxViewController(NSCoder coder) : base(coder)
        {
            this.CreateBindingContext();
        }

        public MvxViewController(string viewName, NSBundle bundle) : base(viewName, bundle)
        {
            this.CreateBindingContext();
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        // Setting the view model makes it the source of this controller's bindings.
        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }
    }

    // Finds the controller for a view model ([MvxViewFor], else by name: XViewModel -> XViewController,
    // then XView), builds the view model (IocConstruct, Init(parameters by name), Start) and hands it
    // to a new controller made with its parameterless constructor.
    public class MvxMacViewsContainer : IMvxMacViewCreator
    {
        static Dictionary<Type, Type> _byAttribute;
        static readonly Dictionary<Type, Type> _cache = new Dictionary<Type, Type>();

        static IEnumerable<Type> ViewTypes()
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
            }).Where(t => !t.IsAbstract && typeof(IMvxMacView).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
        }

        public static Type FindViewType(Type viewModelType)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(viewModelType, out var found))
                {
                    return found;
                }
                if (_byAttribute == null)
                {
                    _byAttribute = new Dictionary<Type, Type>();
                    foreach (var t in ViewTypes())
                    {
                        var attribute = t.GetCustomAttribute<MvxViewForAttribute>(false);
                        if (attribute != null && !_byAttribute.ContainsKey(attribute.ViewModel))
                        {
                            _byAttribute[attribute.ViewModel] = t;
                        }
                    }
                }
                if (!_byAttribute.TryGetValue(viewModelType, out found))
                {
                    var name = viewModelType.Name.Replace("ViewModel", "");
                    var views = ViewTypes().ToList();
                    found = views.FirstOrDefault(t => t.Name == name + "ViewController") ?? views.FirstOrDefault(t => t.Name == name + "View");
                }
                _cache[viewModelType] = found;
                return found;
            }
        }

        static IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var values = request.ParameterValues ?? new Dictionary<string, string>();
            try
            {
                foreach (var init in request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init" && !m.IsGenericMethod))
                {
                    init.Invoke(viewModel, init.GetParameters().Select(p => InitArgument(p, values)).ToArray());
                }
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            viewModel.Start();
            return viewModel;
        }

        static object InitArgument(ParameterInfo parameter, IDictionary<string, string> values)
        {
            var key = values.Keys.FirstOrDefault(k => k == parameter.Name) ?? values.Keys.FirstOrDefault(k => string.Equals(k, parameter.Name, StringComparison.OrdinalIgnoreCase));
            try
            {
                if (key != null)
                {
                    return MvxConvert.To(values[key], parameter.ParameterType);
                }
            }
            catch (Exception)
            {
            }
            return parameter.HasDefaultValue ? parameter.DefaultValue : MvxConvert.To(null, parameter.ParameterType);
        }

        /// <summary>
        /// In this stub the view model is built, initialised and started here, before the view type
        /// is checked, and is then set directly on the new controller. MvvmCross's container throws
        /// first when no view type is found, and it only passes the request to the view, which
        /// loads its own view model.
        /// </summary>
        public IMvxMacView CreateView(MvxViewModelRequest request)
        {
            var viewType = FindViewType(request.ViewModelType);
            // A view model without a view (WelcomeViewModel) is still loaded and started.
            var viewModel = LoadViewModel(request);
            if (viewType == null)
            {
                throw new InvalidOperationException("No view found for " + request.ViewModelType.Name);
            }
            var view = (IMvxMacView)Activator.CreateInstance(viewType);
            view.ViewModel = viewModel;
            return view;
        }
    }
}

namespace MvvmCross.Mac.Views.Presenters
{
    public interface IMvxMacViewPresenter : IMvxViewPresenter
    {
    }

    public abstract class MvxBaseMacViewPresenter : IMvxMacViewPresenter
    {
        public virtual void Show(MvxViewModelRequest request)
        {
        }
    }

    // Shows each requested screen as the main window's content view controller (the replaced
    // controller gets ViewWillDisappear, the new one its appearance calls when the window is on screen).
    public class MvxMacViewPresenter : MvxBaseMacViewPresenter
    {
        public MvxMacViewPresenter(NSApplicationDelegate applicationDelegate, NSWindow window)
        {
            Window = window;
        }

        protected NSWindow Window { get; private set; }

        public override void Show(MvxViewModelRequest request)
        {
            var view = Mvx.Resolve<IMvxMacViewCreator>().CreateView(request);
            Window.ContentViewController = (NSViewController)view;
        }
    }
}

namespace MvvmCross.Mac.Platform
{
    public class MvxApplicationDelegate : NSApplicationDelegate
    {
        public MvxApplicationDelegate()
        {
        }

        protected MvxApplicationDelegate(IntPtr handle) : base(handle)
        {
        }
    }

    // Runs actions on the NSApplication.Main run loop: inline on the main thread (or when no run
    // loop runs, as in tests), queued from other threads.
    public class MvxMacViewDispatcher : IMvxViewDispatcher
    {
        readonly IMvxViewPresenter _presenter;

        public MvxMacViewDispatcher(IMvxViewPresenter presenter)
        {
            _presenter = presenter;
        }

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            Action run = () =>
            {
                try
                {
                    action();
                }
                catch (Exception ex) when (maskExceptions)
                {
                    Console.Error.WriteLine("[mvx] main thread action failed: " + ex);
                }
            };
            if (MainQueue.OnMainThread)
            {
                run();
            }
            else
            {
                MainQueue.Post(run, 0);
            }
            return true;
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            return RequestMainThreadAction(() => _presenter.Show(request));
        }
    }

    public abstract class MvxSetup
    {
        // Trace, platform services (view creator, presenter, dispatcher), then the app and its Initialize.
        public virtual void Initialize()
        {
            var trace = CreateDebugTrace();
            if (trace != null)
            {
                Mvx.RegisterSingleton(trace);
            }
            InitializePlatformServices();
            var app = CreateApp();
            Mvx.RegisterSingleton(app);
            app.Initialize();
        }

        protected virtual void InitializePlatformServices()
        {
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual IMvxTrace CreateDebugTrace()
        {
            return null;
        }
    }

    public abstract class MvxMacSetup : MvxSetup
    {
        readonly IMvxMacViewPresenter _presenter;

        protected MvxMacSetup(MvxApplicationDelegate applicationDelegate, IMvxMacViewPresenter presenter)
        {
            _presenter = presenter;
        }

        protected override void InitializePlatformServices()
        {
            var dispatcher = new MvxMacViewDispatcher(_presenter);
            Mvx.RegisterSingleton<IMvxMacViewCreator>(new MvxMacViewsContainer());
            Mvx.RegisterSingleton(_presenter);
            Mvx.RegisterSingleton<IMvxViewPresenter>(_presenter);
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
        }
    }
}
