// Stand-in for Splat.Microsoft.Extensions.DependencyInjection (not served): Splat's resolver over
// Microsoft.Extensions.DependencyInjection. Registrations go into the service collection until the
// provider is built; from then on everything is resolved from the provider. A Splat contract is
// the service key of a keyed registration.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace Splat.Microsoft.Extensions.DependencyInjection
{
    public static class ContainerExtensions
    {
        /// <summary>Splat registrations (ReactiveUI's included) are written into this collection.</summary>
        public static void UseMicrosoftDependencyResolver(this IServiceCollection serviceCollection) =>
            Locator.SetLocator(new MicrosoftDependencyResolver(serviceCollection));

        /// <summary>Splat resolves from the built provider; the current resolver is switched over in place.</summary>
        public static void UseMicrosoftDependencyResolver(this IServiceProvider serviceProvider)
        {
            if (Locator.CurrentMutable is MicrosoftDependencyResolver resolver)
            {
                resolver.UpdateContainer(serviceProvider);
            }
            else
            {
                Locator.SetLocator(new MicrosoftDependencyResolver(serviceProvider));
            }
        }
    }

    public class MicrosoftDependencyResolver : IDependencyResolver
    {
        private readonly object sync = new();
        private readonly List<(Type Type, string Contract, Action<IDisposable> Callback)> callbacks = new();
        private IServiceCollection services;
        private IServiceProvider provider;
        /// <summary>
        /// Provider built from the collection for lookups before the real one exists. It is dropped,
        /// not disposed, so constants it handed out stay usable.
        /// </summary>
        private ServiceProvider preview;
        private int previewCount = -1;

        public MicrosoftDependencyResolver(IServiceCollection services) => this.services = services;

        public MicrosoftDependencyResolver(IServiceProvider provider) => this.provider = provider;

        public void UpdateContainer(IServiceProvider serviceProvider)
        {
            lock (sync)
            {
                preview = null;
                services = null;
                provider = serviceProvider;
            }
        }

        public object GetService(Type serviceType, string contract = null) => GetServices(serviceType, contract).LastOrDefault();

        public IEnumerable<object> GetServices(Type serviceType, string contract = null)
        {
            IServiceProvider p = Provider();
            return string.IsNullOrEmpty(contract) ? p.GetServices(serviceType) : p.GetKeyedServices(serviceType, contract);
        }

        public bool HasRegistration(Type serviceType, string contract = null)
        {
            lock (sync)
            {
                if (services != null)
                {
                    return services.Any(d => Matches(d, serviceType, contract));
                }
            }
            return string.IsNullOrEmpty(contract)
                ? provider.GetService<IServiceProviderIsService>()?.IsService(serviceType) == true
                : provider.GetService<IServiceProviderIsKeyedService>()?.IsKeyedService(serviceType, contract) == true;
        }

        public void Register(Func<object> factory, Type serviceType, string contract = null)
        {
            List<Action<IDisposable>> notify;
            lock (sync)
            {
                Mutable().Add(string.IsNullOrEmpty(contract)
                    ? ServiceDescriptor.Transient(serviceType, _ => factory())
                    : ServiceDescriptor.KeyedTransient(serviceType, contract, (_, _) => factory()));
                notify = callbacks.Where(c => c.Type == serviceType && c.Contract == Key(contract)).Select(c => c.Callback).ToList();
            }
            foreach (Action<IDisposable> callback in notify)
            {
                callback(new ActionDisposable(() => { lock (sync) callbacks.RemoveAll(c => c.Callback == callback); }));
            }
        }

        public void UnregisterCurrent(Type serviceType, string contract = null)
        {
            lock (sync)
            {
                IServiceCollection s = Mutable();
                ServiceDescriptor last = s.LastOrDefault(d => Matches(d, serviceType, contract));
                if (last != null)
                {
                    s.Remove(last);
                }
            }
        }

        public void UnregisterAll(Type serviceType, string contract = null)
        {
            lock (sync)
            {
                IServiceCollection s = Mutable();
                foreach (ServiceDescriptor d in s.Where(d => Matches(d, serviceType, contract)).ToList())
                {
                    s.Remove(d);
                }
            }
        }

        /// <summary>The callback is told of every later registration of the type until its disposable is disposed.</summary>
        public IDisposable ServiceRegistrationCallback(Type serviceType, string contract, Action<IDisposable> callback)
        {
            // Splat's Microsoft.Extensions.DependencyInjection resolver throws
            // NotImplementedException from ServiceRegistrationCallback. This stub instead keeps
            // the callback, and Register calls it for each later matching registration until its
            // disposable is disposed.
            var entry = (serviceType, Key(contract), callback);
            lock (sync)
            {
                callbacks.Add(entry);
            }
            return new ActionDisposable(() => { lock (sync) callbacks.Remove(entry); });
        }

        /// <summary>The provider belongs to its builder, who disposes it.</summary>
        public void Dispose()
        {
            preview = null;
        }

        private static string Key(string contract) => string.IsNullOrEmpty(contract) ? null : contract;

        private static bool Matches(ServiceDescriptor d, Type serviceType, string contract) =>
            d.ServiceType == serviceType && Equals(d.ServiceKey, Key(contract));

        private IServiceCollection Mutable() =>
            services ?? throw new InvalidOperationException("The service provider has been built; no more registrations can be made.");

        private IServiceProvider Provider()
        {
            lock (sync)
            {
                if (provider != null)
                {
                    return provider;
                }
                if (preview == null || previewCount != services.Count)
                {
                    preview = services.BuildServiceProvider();
                    previewCount = services.Count;
                }
                return preview;
            }
        }

        private sealed class ActionDisposable(Action action) : IDisposable
        {
            private Action action = action;
            public void Dispose() => System.Threading.Interlocked.Exchange(ref action, null)?.Invoke();
        }
    }
}
