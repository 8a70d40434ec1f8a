using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>A background job run by ITIJobManagerService: a class with a parameterless constructor.</summary>
    public interface ITIJob
    {
        Task Execute(Dictionary<string, string> parameters);
    }
}
