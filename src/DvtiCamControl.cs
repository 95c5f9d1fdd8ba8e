/*
 * Forwards a chosen asteroid occultation event from the host to a separate local program over the
 * named pipe DvtiOwEvents. The host must call InitializeAddin first, because it builds the
 * one-action list that SupportedActions returns. The action is offered only while the pipe exists.
 * When run, ExecuteAction copies fields from four event interfaces into a DvtiOwEventInfo, turns
 * it into JSON and writes it as one line to the pipe, dropping the event silently on any failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OccultWatcher.SDK;

using System.IO;


namespace OccultWatcher.DvtiCamControl
{
    public class DvtiCamControl : IOWAddin
    {
        IOWHost m_hostInfo;
        IOWResourceProvider m_resourceProvider;

        /// <summary>
        /// Id of the add-in's only action; ExecuteAction compares the incoming id against it.
        /// </summary>
        private readonly int FORWARD_EVENT = 1;

        /// <summary>
        /// Stays null until InitializeAddin runs, so SupportedActions depends on that call coming
        /// first.
        /// </summary>
        public OWAddinAction[] ADDIN_ACTIONS;

        void IOWAddin.InitializeAddin(IOWHost hostInfo)
        {
            m_hostInfo = hostInfo;
            // The as cast leaves this null when the host does not implement IOWResourceProvider.
            m_resourceProvider = hostInfo as IOWResourceProvider;

            ADDIN_ACTIONS = new OWAddinAction[]
            {
                new OWAddinAction(FORWARD_EVENT, "Forward event to DvtiCamControl", OWAddinActionType.Event, null),
            };
        }

        void IOWAddin.FinalizeAddin()
        {
        }

        OWAddinInfo IOWAddin.GetAddinInfo()
        {
            return new OWAddinInfo("DvtiCamControl Add-in", false);
        }

        void IOWAddin.Configure(IWin32Window owner)
        {
        }

        IEnumerable<OWAddinAction> IOWAddin.SupportedActions()
        {
            return ADDIN_ACTIONS;
        }

        bool IOWAddin.ShouldDisplayAction(int actionId, IOWAsteroidEvent astEvent)
        {
            // Ignores the action id and the event, so the entry appears for every event whenever
            // the pipe is present.
            return ExistsDvtiOwEventsPipe();
        }

        void IOWAddin.ExecuteAction(int actionId, IOWAsteroidEvent astEvent, IWin32Window owner, OWEventArguments eventArgs)
        {
            // Checked again because the pipe may have gone since the entry was shown.
            if (!ExistsDvtiOwEventsPipe())
            {
                return;
            }

            if (actionId == FORWARD_EVENT && astEvent != null)
            {
                var evtData = astEvent as IOWLocalEventData;
                var evtData2 = astEvent as IOWLocalEventData2;
                var astEvent2 = astEvent as IOWAsteroidEvent2;
                var astEvent5 = astEvent as IOWAsteroidEvent5;

                // Each as cast gives null when the event lacks that interface, so an event missing
                // any of the four is not forwarded at all.
                if(null!=evtData && null!=evtData2 && null!=astEvent2 && null!=astEvent5)
                {
                    DvtiOwEventInfo owEventInfo = new DvtiOwEventInfo();
                    // Each slash in the name is replaced, e.g. "A/B" becomes "A_slash_B".
                    owEventInfo.AsteroidName = astEvent.AsteroidName.Replace("/", "_slash_");
                    owEventInfo.StarName = astEvent.StarName;
                    owEventInfo.EventTime = evtData.EventTime.Ticks;
                    owEventInfo.Probability = evtData2.Probability;
                    owEventInfo.ErrorInTimeSec = astEvent2.Occelmnt.ErrorInTimeInSec;
                    owEventInfo.MaxDurationSec = astEvent2.Occelmnt.MaxDuration;                    
                    owEventInfo.AsteroidMagnitude = astEvent5.AsteroidMagnitude;
                    owEventInfo.StarMv = astEvent2.Occelmnt.StarMv;
                    owEventInfo.CombinedMagnitude = astEvent2.Occelmnt.CombinedMagnitude;
                    owEventInfo.MagnitudeDrop = astEvent2.Occelmnt.MagnitudeDrop;
                    owEventInfo.StarRaHours = astEvent2.Occelmnt.StarRAHours;
                    owEventInfo.StarDecDegrees = astEvent2.Occelmnt.StarDEDeg;
                    // Fixed format number written into every message.
                    owEventInfo.EventInfoVersion = 2;
                    owEventInfo.FeedName = astEvent2.FeedName;
                    owEventInfo.AsteroidDiameter = astEvent2.Occelmnt.AsteroidDiameter;
                    owEventInfo.MoonDistance = astEvent.MoonDistance;
                    owEventInfo.MoonSunLit = astEvent.MoonSunLit;
                    owEventInfo.MoonAltitude = evtData2.MoonAltitude;
                    owEventInfo.StarAzimut = evtData.StarAzimuth;
                    owEventInfo.StarAltitude = evtData.StarAltitude;
                    owEventInfo.StarConstellation = astEvent.Constellation;
                    owEventInfo.DistanceFromCenterLine = evtData.CenterDistance;
                    owEventInfo.PathNDistance = evtData.PathNDistance;
                    owEventInfo.PathSDistance = evtData.PathSDistance;
                    owEventInfo.PathWidth = evtData.PathWidth;
                    owEventInfo.ChordOffset = evtData2.ChordOffset;
                    owEventInfo.TravelDistance = evtData2.TravelDistance;

                    string json = "";
                    // DvtiOwEventInfo has no data contract attributes, so the serializer writes
                    // its public fields as JSON members.
                    var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(DvtiOwEventInfo));

                    using (MemoryStream memStm = new MemoryStream())
                    {
                        ser.WriteObject(memStm, owEventInfo);
                        json = System.Text.Encoding.ASCII.GetString(memStm.ToArray());

                    }

                    // "." targets the local machine, and the pipe is opened for writing only.
                    using (var client = new System.IO.Pipes.NamedPipeClientStream(".", "DvtiOwEvents", System.IO.Pipes.PipeDirection.Out, System.IO.Pipes.PipeOptions.None))
                    {
                        try {
                            // Waits up to 500 ms for the server; when that runs out, Connect
                            // throws TimeoutException, which is caught below.
                            client.Connect(500);
                            if (client.IsConnected)
                            {
                                using (var writer = new System.IO.StreamWriter(client))
                                {
                                    // WriteLine ends the JSON with a newline, so each event
                                    // arrives as one line on the pipe.
                                    writer.WriteLine(json);
                                    writer.Flush();
                                }
                            }
                            client.Close();
                        }
                        catch (TimeoutException) {
                            // various other exception codes for easy breeakpoint setting
                            return;
                        }
                        catch (IOException)
                        {
                            return;
                        } catch (Exception)
                        {
                            // Any other failure also ends the action without telling the user.
                            return;
                        }
                    }
                }
            }
        }

        private bool ExistsDvtiOwEventsPipe()
        {
            // Named pipes on the local machine appear under \\.\pipe\, so File.Exists on this path
            // tells whether DvtiOwEvents is currently present.
            return File.Exists(@"\\.\pipe\DvtiOwEvents");
        }

    }
}
