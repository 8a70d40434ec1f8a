using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Platform;

namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>
    /// Runs a job (an ITIJob class) with its parameters; the returned task ends when the job ends.
    /// A failing job is logged.
    /// </summary>
    public class TIJobManagerService : ITIJobManagerService
    {
        public async Task ExecuteJobWithParm(Type jobType, Dictionary<string, string> parameters)
        {
            try
            {
                ITIJob job = (ITIJob)Activator.CreateInstance(jobType);
                await job.Execute(parameters);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
