/*
 * Sets up NLog so every message from Debug to Fatal goes to the console and to a size-capped
 * Log.txt, then runs Topshelf. Topshelf hosts CrystalDeliveryProcess as a Windows service under
 * the LocalSystem account, calling its Start and Stop as the service starts and stops. Topshelf's
 * result is then passed on as the process exit code.
 */
using System;
using Topshelf;
using Topshelf.ServiceConfigurators;
using System.Reflection;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace CrystalDeliveryService
{
    class Program
    {
        static void Main(string[] args)
        {

            LoggingConfiguration loggingConfiguration = new LoggingConfiguration();
            // Once Log.txt passes 10 MB it is archived, and only one archive is kept beside the
            // active file.
            FileTarget FileTargetLog = new FileTarget("logfile")
            {
                FileName = "Log.txt",
                ArchiveAboveSize = 10 * 1024 * 1024, // 10 MB
                MaxArchiveFiles = 1,
            };
            ConsoleTarget consoleTarget = new ConsoleTarget("logconsole");
            // The "*" pattern applies these rules to every logger name.
            loggingConfiguration.AddRule(LogLevel.Debug, LogLevel.Fatal, consoleTarget, "*");
            loggingConfiguration.AddRule(LogLevel.Debug, LogLevel.Fatal, FileTargetLog, "*");
            LogManager.Configuration = loggingConfiguration;
            var rc = HostFactory.Run(x =>
            {

                x.Service<CrystalDeliveryProcess>(s =>
                {
                    s.ConstructUsing(crystalwork => new CrystalDeliveryProcess()); // tell Topshelf how to make the service

                    s.WhenStarted(crystalwork => crystalwork.Start());
                    s.WhenStopped(crystalwork => crystalwork.Stop());
                });
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                String versionText = "Version " + version.Major + "." + version.Minor + "." + version.Build;
                x.RunAsLocalSystem();

                x.SetServiceName("Crystal Delivery Service");
                x.SetDisplayName("Crystal Delivery Service");
                x.SetDescription("Backend Service for Crystal Delivery. " + versionText);

            });

            // rc is Topshelf's exit-code enum, and ChangeType with its own type code gives its
            // underlying integer value.
            var exitCode = (int)Convert.ChangeType(rc, rc.GetTypeCode());
            Environment.ExitCode = exitCode;
        }



    }
}
