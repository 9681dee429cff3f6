// Stands in for the Firebase Unity SDK (Firebase app and Firebase.Analytics). No network: the
// dependency check finds nothing missing, and events and user properties are printed to the console.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    /// <summary>
    /// Only Available is declared in this stub; the real Firebase enum also has Unavailable values
    /// for Google Play services that are missing, disabled or out of date.
    /// </summary>
    public enum DependencyStatus
    {
        Available
    }

    public class FirebaseApp
    {
        // Nothing is missing here: no Google Play services to check.
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        /// <summary>
        /// Returns an already finished task that does nothing, unlike Firebase, which tries to fix
        /// Google Play services.
        /// </summary>
        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string ParameterValue = "value";
        public const string UserPropertySignUpMethod = "sign_up_method";

        private static bool _collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            _collectionEnabled = enabled;
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (_collectionEnabled)
            {
                Debug.Log("Analytics event " + name + " (" + string.Join(", ", (object[])parameters) + ")");
            }
        }

        public static void SetUserProperty(string name, string property)
        {
            if (_collectionEnabled)
            {
                Debug.Log("Analytics user property " + name + " = " + property);
            }
        }
    }
}
