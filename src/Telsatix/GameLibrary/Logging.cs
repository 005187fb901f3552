using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Telsatix.GameLibrary
{
    public class UnityConsoleHandler : LogHandler
    {
        protected override void Emit(LogRecord record)
        {
            if (record.level < LogLevel.warning) {
                Debug.Log(Format(record));
            } else if (record.level < LogLevel.error) {
                Debug.LogWarning(Format(record));
            } else {
                Debug.LogError(Format(record));
            }
        }
    }

    public class StreamHandler : LogHandler, IDisposable
    {
        private StreamWriter _writer;
        private bool disposed = false;

        public StreamHandler(Stream stream, Encoding encoding)
        {
            _writer = new StreamWriter(stream, encoding);
        }

        ~StreamHandler()
        {
            Dispose(false);
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Emit(LogRecord record)
        {
            _writer.WriteLine(Format(record));
            _writer.Flush();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) {
                return;
            }

            if (disposing) {
                _writer.Dispose();
            }
            disposed = true;
        }
    }

    public class FileHandler : StreamHandler
    {
        public FileHandler(string path, FileMode fileMode, Encoding encoding)
            : base(new FileStream(path, fileMode, FileAccess.Write), encoding)
        {
        }
    }

    public static class Logging
    {
        private static Dictionary<string, Logger> _loggers;
        private static Dictionary<int, string> _levelNames;
        private static int _disabledLevel;
      
        static Logging()
        {
            _loggers = new Dictionary<string, Logger>();
            _levelNames = new Dictionary<int, string> {
                {LogLevel.notSet, "NOTSET"},
                {LogLevel.debug, "DEBUG"},
                {LogLevel.info, "INFO"},
                {LogLevel.warning, "WARNING"},
                {LogLevel.error, "ERROR"},
                {LogLevel.critical, "CRITICAL"},
            };
            _disabledLevel = 0;
        }

        public static int disabledLevel
        {
            get {
                return _disabledLevel;
            }
            set {
                Contract.AssertGreaterEqual(value, 0);
                _disabledLevel = value;
            }
        }

        public static Logger GetLogger(string name)
        {
            return _loggers.GetValueOrAddDefault(name, () => new Logger(name));
        }

        public static Logger GetLogger()
        {
            return GetLogger("root");
        }

        public static string GetLevelName(int level)
        {
            var name = default(string);
            if (_levelNames.TryGetValue(level, out name)) {
                return name;
            }
            else {
                return string.Format("Level {0}", level);
            }
        }

        public static void AddLevelName(int level, string name)
        {
            _levelNames[level] = name;
        }

        public static IEnumerable<Logger> GetParentLoggers(string loggerName)
        {
            foreach (var parentName in GetParentLoggerNames(loggerName)) {
                var logger = GetLogger(parentName);
                if (logger != null) {
                    yield return logger;
                }
            }
        }

        // logging interface

        public static void Log(int level, string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(level, message, args, stackTrace, null);
        }

        public static void LogDebug(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(LogLevel.debug, message, args, stackTrace, null);
        }

        public static void LogInfo(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(LogLevel.info, message, args, stackTrace, null);
        }

        public static void LogWarning(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(LogLevel.warning, message, args, stackTrace, null);
        }

        public static void LogError(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(LogLevel.error, message, args, stackTrace, null);
        }

        public static void LogCritical(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(LogLevel.critical, message, args, stackTrace, null);
        }

        public static void LogException(Exception exception, string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            GetLogger().Log(LogLevel.error, message, args, stackTrace, exception);
        }

        private static IEnumerable<string> GetParentLoggerNames(string name)
        {
            while (true) {
                int index = name.LastIndexOf('.');
                if (index == -1) {
                    break;
                }
                else {
                    name = name.Substring(0, index);
                    yield return name;
                }
            }
        }
    }

    public class Logger
    {
        private LogFilter _filter;
        private List<LogHandler> _handlers;

        public Logger(string name)
        {
            this.name = name;
            this.minLevel = 0;
            this._handlers = new List<LogHandler>();
        }

        // public interface

        public string name
        {
            get;
            private set;
        }

        public int minLevel {
            get;
            set;
        }

        public bool IsEnabledForLevel(int level)
        {
            return !(level <= Logging.disabledLevel || level < minLevel);
        }

        public void AddHandler(LogHandler handler)
        {
            _handlers.Add(handler);
        }

        public void RemoveHandler(LogHandler handler)
        {
            _handlers.Remove(handler);
        }

        public void AddFilter(LogFilter filter)
        {
            _filter += filter;
        }

        public void RemoveFilter(LogFilter filter)
        {
            _filter -= filter;
        }

        public void Log(int level, string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(level, message, args, stackTrace, null);
        }

        public void LogDebug(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(LogLevel.debug, message, args, stackTrace, null);
        }

        public void LogInfo(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(LogLevel.info, message, args, stackTrace, null);
        }

        public void LogWarning(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(LogLevel.warning, message, args, stackTrace, null);
        }

        public void LogError(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(LogLevel.error, message, args, stackTrace, null);
        }

        public void LogCritical(string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(LogLevel.critical, message, args, stackTrace, null);
        }

        public void LogException(Exception exception, string message, params object[] args)
        {
            var stackTrace = default(StackTrace);
#if UNITY_EDITOR
            stackTrace = new StackTrace(true);
#endif
            this.Log(LogLevel.error, message, args, stackTrace, exception);
        }

        public void Log(int level, string message, object[] args, StackTrace stackTrace, Exception exception)
        {
            this.Log(new LogRecord(this.name, level, message, args, stackTrace, exception), true);
        }

        // private methods

        private void Log(LogRecord record, bool notifyParents)
        {
            if (!this.IsEnabledForLevel(record.level)) {
                return;
            }
            // Logger is applied to LogHandler in Logger::filter before applied in LogHandler::filter.

            if (_filter != null && !_filter(record)) {
                return;
            }

            foreach (var handler in _handlers) {
                handler.Handle(record);
            }

            if (notifyParents) {
                foreach (var logger in Logging.GetParentLoggers(this.name)) {
                    logger.Log(record, false);
                }
            }
        }
    }

    public abstract class LogHandler
    {
        private LogFilter _filter;

        public LogHandler()
        {
            this.formatter = record => record.message;
            this.minLevel = 0;
        }

        public LogFormatter formatter {
            get;
            set;
        }

        public int minLevel {
            get;
            set;
        }

        public void AddFilter(LogFilter filter)
        {
            _filter += filter;
        }

        public void RemoveFilter(LogFilter filter)
        {
            _filter -= filter;
        }

        public void Handle(LogRecord record)
        {
            if (record.level < minLevel) {
                return;
            }
            // LogHandler is applied to Logger::filter after Logger::filter was passed.

            if (_filter != null && !_filter(record)) {
                return;
            }

            Emit(record);
        }

        protected abstract void Emit(LogRecord record);

        protected string Format(LogRecord record)
        {
            return formatter(record);
        }
    }
    
    public class LogRecord
    {
        private string _message;
        private object[] _args;
        private DateTime _time;

        public LogRecord(
            string loggerName, int level, string message, object[] args, 
            StackTrace stackTrace, Exception exception)
        {
            this.loggerName = loggerName;
            this.level = level;
            this._message = message;
            this._args = args;
            this.stackTrace = stackTrace;
            this.exception = exception;
            _time = DateTime.Now;
        }

        public string loggerName {
            get;
            private set;
        }

        public int level {
            get;
            private set;
        }

        public string levelName {
            get {
                return Logging.GetLevelName(level);
            }
        }

        public string message {
            get {
                if (_args != null && _args.Length >= 1) {
                    return string.Format(_message, _args);
                }
                return _message;
            }
        }

        public StackTrace stackTrace {
            get;
            private set;
        }

        public Exception exception {
            get;
            private set;
        }

        public DateTime time {
            get {
                return _time;
            }
        }
    }
}
