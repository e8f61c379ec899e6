// Stand-in for UniRx.Diagnostics' ObservableLogger, LogEntry and LogToUnityDebug (UniRx): a log hub and a Debug sink.
using System;
using UnityEngine;

namespace UniRx.Diagnostics
{
    public class LogEntry
    {
        public LogEntry(string loggerName, LogType logType, string message, Exception exception = null)
        {
            LoggerName = loggerName;
            LogType = logType;
            Message = message;
            Exception = exception;
            Timestamp = DateTime.Now;
        }

        public string LoggerName { get; }
        public LogType LogType { get; }
        public string Message { get; }
        public Exception Exception { get; }
        public DateTime Timestamp { get; }

        public override string ToString() => Exception != null ? Exception + Environment.NewLine + Message : Message;
    }

    public static class ObservableLogger
    {
        static readonly Subject<LogEntry> hub = new Subject<LogEntry>();

        /// <summary>
        /// Nothing in this stub publishes to the hub, so Listener never emits. In UniRx, registered
        /// loggers feed their entries into it.
        /// </summary>
        public static IObservable<LogEntry> Listener => hub;
    }

    public static class LogEntryExtensions
    {
        public static IDisposable LogToUnityDebug(this IObservable<LogEntry> source) =>
            source.Subscribe(Observers.Create<LogEntry>(Write, null, null));

        static void Write(LogEntry e)
        {
            switch (e.LogType)
            {
                case LogType.Error:
                case LogType.Assert:
                    Debug.LogError(e.Message);
                    break;
                case LogType.Exception:
                    if (e.Exception != null) Debug.LogException(e.Exception);
                    else Debug.LogError(e.Message);
                    break;
                case LogType.Warning:
                    Debug.LogWarning(e.Message);
                    break;
                default:
                    Debug.Log(e.Message);
                    break;
            }
        }
    }
}
