// Stand-in for Topshelf's configurators: the host settings and the service's construct, start and
// stop actions that Program.Main gives to HostFactory.Run.
using System;
using Topshelf.ServiceConfigurators;

namespace Topshelf.HostConfigurators
{
    public class HostConfigurator
    {
        internal IServiceRunner Runner { get; private set; }

        internal string ServiceName { get; private set; }

        internal string DisplayName { get; private set; }

        internal string Description { get; private set; }

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var service = new ServiceConfigurator<T>();
            configure(service);
            Runner = service;
        }

        /// <summary>A console program runs as the user who starts it.</summary>
        public void RunAsLocalSystem()
        {
        }

        public void SetServiceName(string name)
        {
            ServiceName = name;
        }

        public void SetDisplayName(string name)
        {
            DisplayName = name;
        }

        public void SetDescription(string description)
        {
            Description = description;
        }
    }
}

namespace Topshelf.ServiceConfigurators
{
    internal interface IServiceRunner
    {
        void Start();

        void Stop();
    }

    public class ServiceConfigurator<T> : IServiceRunner where T : class
    {
        private Func<HostSettings, T> factory;
        private Action<T> start;
        private Action<T> stop;
        private T service;

        public void ConstructUsing(Func<HostSettings, T> serviceFactory)
        {
            factory = serviceFactory;
        }

        public void WhenStarted(Action<T> action)
        {
            start = action;
        }

        public void WhenStopped(Action<T> action)
        {
            stop = action;
        }

        void IServiceRunner.Start()
        {
            service = factory(new HostSettings());
            start?.Invoke(service);
        }

        void IServiceRunner.Stop()
        {
            stop?.Invoke(service);
        }
    }
}

namespace Topshelf
{
    /// <summary>What the service factory is given; the console host has no settings to pass.</summary>
    public class HostSettings
    {
    }
}
