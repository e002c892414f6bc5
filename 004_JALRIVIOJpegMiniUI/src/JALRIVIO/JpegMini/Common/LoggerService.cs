/*
 * Sets up log4net once at start-up and wraps a single logger behind methods named after log
 * levels. Configure attaches a rolling file appender to the log4net repository of this assembly.
 * The instance methods then write through a logger named after LoggerService, so every line
 * carries that logger name whichever class made the call. Log and Info both write at Info level.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// The program's log: log4net files in JPEGmini_logs in the user's application data, the folder
    /// that "send logs" collects (the installer runner writes InstallerLogs.log there too).
    /// </summary>
    public sealed class LoggerService
    {
        private const string LogFileName = "JPEGminiPro.log";

        private static readonly LoggerService current = new LoggerService();

        private readonly ILog log = LogManager.GetLogger(typeof(LoggerService));

        public static LoggerService Current
        {
            get
            {
                return current;
            }
        }

        /// <summary>
        /// Recomputed on every read from the current user's roaming application data folder.
        /// </summary>
        public static string LogsFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JPEGmini_logs");
            }
        }

        /// <summary>
        /// Sends every logger of the program to a size-rolled file in LogsFolder; App calls it first.
        /// </summary>
        public static void Configure()
        {
            // The layout has to be activated before the appender uses it, and the appender in turn
            // is activated before it is registered.
            var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
            layout.ActivateOptions();
            // Size rolling with StaticLogFileName means JPEGminiPro.log is always the file being
            // written. When it reaches 5 MB it is renamed to a numbered backup, and five backups
            // are kept, so the logs take about 30 MB at most. MinimalLock opens the file only for
            // each write, so other code can read or copy it in between.
            var appender = new RollingFileAppender
            {
                File = Path.Combine(LogsFolder, LogFileName),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaximumFileSize = "5MB",
                MaxSizeRollBackups = 5,
                StaticLogFileName = true,
                LockingModel = new FileAppender.MinimalLock(),
                Layout = layout
            };
            appender.ActivateOptions();
            // Each call adds this appender to the repository again, so Configure must run only
            // once or every line is written twice.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(LoggerService).Assembly), appender);
        }

        public void Log(string message)
        {
            log.Info(message);
        }

        public void Debug(string message)
        {
            log.Debug(message);
        }

        public void Info(string message)
        {
            log.Info(message);
        }

        public void Warn(string message)
        {
            log.Warn(message);
        }

        public void Error(string message)
        {
            log.Error(message);
        }

        /// <summary>
        /// Hands the exception itself to log4net, which writes it after the message.
        /// </summary>
        public void Error(string message, Exception exception)
        {
            log.Error(message, exception);
        }
    }
}
