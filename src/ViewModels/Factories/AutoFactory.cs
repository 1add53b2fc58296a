using System;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace ch.iterate.mountainduck.windows.ViewModels.Factories;

/// <summary>
/// Implements a factory interface at run time: each method builds an instance of its return type
/// from the container, handing the method's arguments to the constructor.
/// </summary>
public class AutoFactory : DispatchProxy
{
    private IServiceProvider services;

    public static T Create<T>(IServiceProvider services) where T : class
    {
        T factory = DispatchProxy.Create<T, AutoFactory>();
        ((AutoFactory)(object)factory).services = services;
        return factory;
    }

    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        return ActivatorUtilities.CreateInstance(services, targetMethod.ReturnType, args ?? Array.Empty<object>());
    }
}

public static class AutoFactoryExtensions
{
    public static IServiceCollection AddAutoFactory<T>(this IServiceCollection services) where T : class
    {
        return services.AddSingleton(s => AutoFactory.Create<T>(s));
    }
}
