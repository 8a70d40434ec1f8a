using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>
    /// Runs a background job class with its parameters.
    /// </summary>
    public interface ITIJobManagerService
    {
        Task ExecuteJobWithParm(Type jobType, Dictionary<string, string> parameters);
    }
}
