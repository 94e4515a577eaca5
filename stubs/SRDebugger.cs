// Stand-in for SRDebugger: its service locator, the options registry that keeps the containers
// it is given, and the option attributes.
using System;
using System.Collections.Generic;

namespace SRF.Service
{
    public static class SRServiceManager
    {
        internal static readonly Dictionary<Type, object> Services = new();

        /// <summary>One instance per type.</summary>
        public static T GetService<T>() where T : class, new() =>
            (T)(Services.TryGetValue(typeof(T), out object service) ? service : Services[typeof(T)] = new T());
    }
}

namespace SRDebugger.Internal
{
    public class InternalOptionsRegistry
    {
        private readonly List<object> _containers = new();

        public IReadOnlyList<object> Containers => _containers;

        public void AddOptionContainer(object obj) => _containers.Add(obj);
    }
}

namespace SRDebugger
{
    public class SortAttribute : Attribute
    {
        public SortAttribute(int priority)
        {
        }
    }

    public class IncrementAttribute : Attribute
    {
        public IncrementAttribute(double increment)
        {
        }
    }

    public class NumberRangeAttribute : Attribute
    {
        public NumberRangeAttribute(double min, double max)
        {
        }
    }
}
