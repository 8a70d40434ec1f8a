// Stand-in for MvvmCross 4.4: namespaces the program imports without naming a type from them
// (a namespace reaches another assembly only with a type in it, hence the markers).
namespace MvvmCross.Binding { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Attributes { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Binders { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Bindings.SourceSteps { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Bindings.Target { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Bindings.Target.Construction { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Mac { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Mac.Binding { internal static class NamespaceMarker { } }
namespace MvvmCross.Localization { internal static class NamespaceMarker { } }
namespace MvvmCross.Mac.Presenters { internal static class NamespaceMarker { } }
namespace MvvmCross.Platform.IoC { internal static class NamespaceMarker { } }
namespace MvvmCross.Platform.UI { internal static class NamespaceMarker { } }
namespace MvvmCross.Platform.WeakSubscription { internal static class NamespaceMarker { } }
