using System;

namespace Cynovex
{
    /// <summary>
    /// The application log (LoggerService writes one file a day).
    /// </summary>
    public interface ILoggerService
    {
        bool IsDebugEnabled { get; }
        void Debug(object message);
        void Info(object message);
        void Error(object message);
    }
}
