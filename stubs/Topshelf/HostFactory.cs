// Stand-in for the Topshelf service host: HostFactory.Run runs the configured service in the
// console. It constructs the service, calls WhenStarted, waits for Ctrl+C (SIGINT) or SIGTERM,
// calls WhenStopped and returns the exit code. The service name, description and account settings
// are kept for the log only.
using System;
using Mono.Unix;
using Mono.Unix.Native;
using Topshelf.HostConfigurators;
using Topshelf.ServiceConfigurators;

namespace Topshelf
{
    public enum TopshelfExitCode
    {
        Ok = 0,
        AbnormalExit = 1,
        StartServiceFailed = 5,
        StopServiceFailed = 6
    }

    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            var configurator = new HostConfigurator();
            configure(configurator);
            if (configurator.Runner == null)
            {
                Console.Error.WriteLine("No service was configured.");
                return TopshelfExitCode.AbnormalExit;
            }
            Console.WriteLine("{0}: {1}", configurator.DisplayName ?? configurator.ServiceName, configurator.Description);
            try
            {
                configurator.Runner.Start();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The service could not start: " + ex);
                return TopshelfExitCode.StartServiceFailed;
            }
            Console.WriteLine("The service is running; press Ctrl+C to stop it.");
            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            try
            {
                configurator.Runner.Stop();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The service could not stop: " + ex);
                return TopshelfExitCode.StopServiceFailed;
            }
            return TopshelfExitCode.Ok;
        }
    }
}
