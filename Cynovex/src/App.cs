using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.DataAccessLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex
{
    /// <summary>
    /// The MvvmCross application: registers the core services the platform setup does not, and the
    /// app start.
    /// </summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            Mvx.RegisterSingleton<IDBManagerService>(() => new DBManagerService());
            Mvx.RegisterSingleton<IDeviceManagerService>(() => new DeviceManagerService());
            Mvx.RegisterSingleton<ITIJobManagerService>(() => new TIJobManagerService());
            Mvx.RegisterSingleton<IThirdPartyUploadService>(() => new ThirdPartyUploadService());
            Mvx.RegisterSingleton<CynovexWebService>(() => new CynovexWebService());

            RegisterAppStart(new CustomAppStart());
        }
    }
}
