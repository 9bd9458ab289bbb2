// Stand-in for Xamarin.Forms' Application, Device and DependencyService: only the members GALNORA calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public Page MainPage { get; set; }

        // Where the console platform prints alerts and opened addresses
        internal TextWriter Out { get; set; } = Console.Out;

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// The stub never calls OnSleep or OnResume, which Xamarin.Forms raises from the platform
        /// lifecycle; only OnStart runs, through SendStart.
        /// </summary>
        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void SendStart()
        {
            OnStart();
        }
    }

    public enum TargetPlatform
    {
        Other,
        iOS,
        Android
    }

    public static class Device
    {
        // The console platform stands where GALNORA.Droid would
        public static TargetPlatform OS
        {
            get { return TargetPlatform.Android; }
        }

        /// <summary>
        /// Prints the address, where Xamarin.Forms opens it with the platform.
        /// </summary>
        public static void OpenUri(Uri uri)
        {
            Application.Current.Out.WriteLine("OPEN " + uri);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor)
        {
            Implementor = implementor;
        }

        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        /// <summary>
        /// One instance of the type that an [assembly: Dependency] attribute names for T, null when none does
        /// </summary>
        public static T Get<T>() where T : class
        {
            lock (_instances)
            {
                Type implementor = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => assembly.GetCustomAttributes<DependencyAttribute>())
                    .Select(dependency => dependency.Implementor)
                    .FirstOrDefault(type => typeof(T).IsAssignableFrom(type));
                if (implementor == null)
                    return null;

                if (!_instances.TryGetValue(implementor, out object instance))
                {
                    instance = Activator.CreateInstance(implementor);
                    _instances[implementor] = instance;
                }
                return (T)instance;
            }
        }
    }
}
