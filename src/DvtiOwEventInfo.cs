/*
 * Carries one event's data as public fields for JSON serialization; DvtiCamControl fills every
 * field and sets EventInfoVersion to 2.
 */
using System.Runtime.Serialization.Json;

namespace OccultWatcher.DvtiCamControl
{
    public class DvtiOwEventInfo
    {
        public string AsteroidName;
        public string StarName;
        /// <summary>
        /// Holds the Ticks value of the host's event time rather than a formatted date.
        /// </summary>
        public long EventTime;
        public double ErrorInTimeSec;
        public double MaxDurationSec;
        public double Probability;
        public double AsteroidMagnitude;
        public double StarMv;
        public double CombinedMagnitude;
        public double MagnitudeDrop;
        public double StarRaHours;
        public double StarDecDegrees;
        public long EventInfoVersion;
        public string FeedName;
        public double AsteroidDiameter;
        public double MoonDistance;
        public double MoonSunLit;
        public double MoonAltitude;
        public double StarAzimut;
        public double StarAltitude;
        public string StarConstellation;
        public double DistanceFromCenterLine;
        public double PathNDistance;
        public double PathSDistance;
        public double PathWidth;
        /// <summary>
        /// An int, unlike the other numeric fields, so its JSON value is always a whole number.
        /// </summary>
        public int ChordOffset;
        public double TravelDistance;

    }
}
