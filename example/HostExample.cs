// Does OccultWatcher's part: loads the add-in and runs its actions on one event.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using OccultWatcher.SDK;

namespace OccultWatcher.HostExample
{
    /// <summary>
    /// Holds no members, so the add-in gets a host object that gives it nothing to call back into;
    /// one new instance is passed to each add-in's InitializeAddin.
    /// </summary>
    public class Host : IOWHost, IOWResourceProvider
    {
    }

    public class AsteroidEvent : IOWAsteroidEvent
    {
        public string AsteroidName { get; set; }
        public string StarName { get; set; }
        public double MoonDistance { get; set; }
        public double MoonSunLit { get; set; }
        public string Constellation { get; set; }
    }

    /// <summary>
    /// A single object serves every event interface: Occelmnt returns the object itself, so values
    /// set on it reach the add-in through any of these views.
    /// </summary>
    public class Event : AsteroidEvent, IOWAsteroidEvent2, IOWAsteroidEvent5, IOWLocalEventData, IOWLocalEventData2, IOWOccelmnt
    {
        public IOWOccelmnt Occelmnt => this;
        public string FeedName { get; set; }
        public double AsteroidMagnitude { get; set; }
        public double ErrorInTimeInSec { get; set; }
        public double MaxDuration { get; set; }
        public double StarMv { get; set; }
        public double CombinedMagnitude { get; set; }
        public double MagnitudeDrop { get; set; }
        public double StarRAHours { get; set; }
        public double StarDEDeg { get; set; }
        public double AsteroidDiameter { get; set; }
        public DateTime EventTime { get; set; }
        public double StarAzimuth { get; set; }
        public double StarAltitude { get; set; }
        public double CenterDistance { get; set; }
        public double PathNDistance { get; set; }
        public double PathSDistance { get; set; }
        public double PathWidth { get; set; }
        public double Probability { get; set; }
        public double MoonAltitude { get; set; }
        public int ChordOffset { get; set; }
        public double TravelDistance { get; set; }
    }

    public static class Program
    {
        /// <summary>
        /// args[0] names the add-in assembly; each later argument is a Name=Value pair naming a
        /// public settable property of Event, including those inherited from AsteroidEvent.
        /// </summary>
        public static int Main(string[] args)
        {
            var evt = new Event();
            foreach (string arg in args.Skip(1))
            {
                // The split stops at the first '=', so "StarName=a=b" sets StarName to "a=b".
                string[] pair = arg.Split(new[] { '=' }, 2);
                PropertyInfo property = typeof(Event).GetProperty(pair[0]);
                // Any malformed pair or unknown or read-only name ends the run with exit code 1
                // before any add-in assembly is loaded.
                if (pair.Length < 2 || property == null || !property.CanWrite)
                {
                    Console.WriteLine("Usage: HostExample.exe <add-in dll> [Name=Value ...]");
                    return 1;
                }
                // Invariant culture makes "MoonDistance=1.5" parse as 1.5 whatever the machine's
                // locale; a value that does not convert to the property type throws.
                property.SetValue(evt, Convert.ChangeType(pair[1], property.PropertyType, CultureInfo.InvariantCulture));
            }

            // Every exported type that can be assigned to IOWAddin is created through its
            // parameterless constructor.
            foreach (Type type in Assembly.LoadFrom(args[0]).GetExportedTypes().Where(t => typeof(IOWAddin).IsAssignableFrom(t)))
            {
                var addin = (IOWAddin)Activator.CreateInstance(type);
                addin.InitializeAddin(new Host());
                Console.WriteLine("Add-in: " + addin.GetAddinInfo().Name);
                foreach (OWAddinAction action in addin.SupportedActions())
                {
                    Console.WriteLine("Action {0}: {1} ({2})", action.ActionId, action.DisplayName, action.ActionType);
                    // The owner window passed to ExecuteAction is null, because no form exists in
                    // this console host.
                    if (action.ActionType == OWAddinActionType.Event && addin.ShouldDisplayAction(action.ActionId, evt))
                    {
                        addin.ExecuteAction(action.ActionId, evt, null, new OWEventArguments());
                        Console.WriteLine("  ran it");
                    }
                    else
                    {
                        Console.WriteLine("  hidden by the add-in");
                    }
                }
                // Called once per add-in, after all of its actions have been listed.
                addin.FinalizeAddin();
            }
            return 0;
        }
    }
}
