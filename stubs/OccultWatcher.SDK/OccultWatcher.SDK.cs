// Stand-in for OccultWatcher's add-in SDK: only what the add-in and example use.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OccultWatcher.SDK
{
    public interface IOWAddin
    {
        void InitializeAddin(IOWHost hostInfo);
        void FinalizeAddin();
        OWAddinInfo GetAddinInfo();
        void Configure(IWin32Window owner);
        IEnumerable<OWAddinAction> SupportedActions();
        bool ShouldDisplayAction(int actionId, IOWAsteroidEvent astEvent);
        void ExecuteAction(int actionId, IOWAsteroidEvent astEvent, IWin32Window owner, OWEventArguments eventArgs);
    }

    public interface IOWHost
    {
    }

    public interface IOWResourceProvider
    {
    }

    public enum OWAddinActionType
    {
        Event
    }

    public class OWAddinAction
    {
        public OWAddinAction(int actionId, string displayName, OWAddinActionType actionType, object icon)
        {
            ActionId = actionId;
            DisplayName = displayName;
            ActionType = actionType;
        }

        public int ActionId { get; }
        public string DisplayName { get; }
        public OWAddinActionType ActionType { get; }
    }

    public class OWAddinInfo
    {
        public OWAddinInfo(string name, bool isConfigurable)
        {
            Name = name;
            IsConfigurable = isConfigurable;
        }

        public string Name { get; }
        public bool IsConfigurable { get; }
    }

    public class OWEventArguments
    {
    }

    public interface IOWAsteroidEvent
    {
        string AsteroidName { get; }
        string StarName { get; }
        double MoonDistance { get; }
        double MoonSunLit { get; }
        string Constellation { get; }
    }

    public interface IOWAsteroidEvent2
    {
        IOWOccelmnt Occelmnt { get; }
        string FeedName { get; }
    }

    public interface IOWAsteroidEvent5
    {
        double AsteroidMagnitude { get; }
    }

    public interface IOWOccelmnt
    {
        double ErrorInTimeInSec { get; }
        double MaxDuration { get; }
        double StarMv { get; }
        double CombinedMagnitude { get; }
        double MagnitudeDrop { get; }
        double StarRAHours { get; }
        double StarDEDeg { get; }
        double AsteroidDiameter { get; }
    }

    public interface IOWLocalEventData
    {
        DateTime EventTime { get; }
        double StarAzimuth { get; }
        double StarAltitude { get; }
        double CenterDistance { get; }
        double PathNDistance { get; }
        double PathSDistance { get; }
        double PathWidth { get; }
    }

    public interface IOWLocalEventData2
    {
        double Probability { get; }
        double MoonAltitude { get; }
        int ChordOffset { get; }
        double TravelDistance { get; }
    }
}
