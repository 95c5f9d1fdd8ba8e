/*
 * Drives the DvtiCamControl add-in through the example host's Host and Event types and checks its
 * info, its single action and what it writes to the DvtiOwEvents pipe. Forward creates a file at
 * the pipe path, then opens the pipe server and reads whatever arrives while the add-in runs its
 * action. The file is deleted afterwards, so tests that run outside Forward see no pipe file.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using OccultWatcher.HostExample;
using OccultWatcher.SDK;
using Xunit;

namespace OccultWatcher.DvtiCamControl.Tests
{
    public class DvtiCamControlTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with a freshly
        /// initialized add-in.
        /// </summary>
        private readonly IOWAddin m_addin = new DvtiCamControl();
        /// <summary>
        /// The eight orbit values are 1 through 8, all different, so a mix-up between any two
        /// fields fails the array comparison at 306.
        /// </summary>
        private readonly Event m_event = new Event { AsteroidName = "2004 MN4/Apophis", EventTime = new DateTime(2027, 1, 5), ErrorInTimeInSec = 1, MaxDuration = 2, StarMv = 3, CombinedMagnitude = 4, MagnitudeDrop = 5, StarRAHours = 6, StarDEDeg = 7, AsteroidDiameter = 8 };

        public DvtiCamControlTests()
        {
            m_addin.InitializeAddin(new Host());
        }

        private string Forward(params IOWAsteroidEvent[] events)
        {
            File.WriteAllText(@"\\.\pipe\DvtiOwEvents", "");
            try
            {
                using (var server = new NamedPipeServerStream("DvtiOwEvents", PipeDirection.In))
                {
                    // Reading runs on a separate task, since WaitForConnection blocks until the
                    // add-in connects during ExecuteAction below.
                    Task<string> read = Task.Run(() =>
                    {
                        server.WaitForConnection();
                        return new StreamReader(server).ReadToEnd();
                    });
                    foreach (IOWAsteroidEvent evt in events)
                    {
                        Assert.True(m_addin.ShouldDisplayAction(1, evt));
                        m_addin.ExecuteAction(1, evt, null, new OWEventArguments());
                    }
                    // The five-second limit makes the test fail, rather than hang, when nothing
                    // connects.
                    Assert.True(read.Wait(5000));
                    return read.Result;
                }
            }
            finally
            {
                File.Delete(@"\\.\pipe\DvtiOwEvents");
            }
        }

        [Fact]
        public void LoadsWithOneEventAction()
        {
            OWAddinInfo info = m_addin.GetAddinInfo();
            Assert.Equal("DvtiCamControl Add-in", info.Name);
            Assert.False(info.IsConfigurable);
            OWAddinAction action = Assert.Single(m_addin.SupportedActions());
            Assert.Equal(1, action.ActionId);
            Assert.Equal("Forward event to DvtiCamControl", action.DisplayName);
            Assert.Equal(OWAddinActionType.Event, action.ActionType);
        }

        [Fact]
        public void ForwardsTheEventAsOneJsonLine()
        {
            string json = Forward(m_event);

            // The only newline is the last character, so the payload is exactly one line.
            Assert.Equal(json.Length - 1, json.IndexOf('\n'));
            var info = (DvtiOwEventInfo)new DataContractJsonSerializer(typeof(DvtiOwEventInfo)).ReadObject(new MemoryStream(Encoding.ASCII.GetBytes(json)));
            // The '/' in the name comes back as "_slash_".
            Assert.Equal("2004 MN4_slash_Apophis", info.AsteroidName);
            Assert.Equal(m_event.EventTime.Ticks, info.EventTime);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { info.ErrorInTimeSec, info.MaxDurationSec, info.StarMv, info.CombinedMagnitude, info.MagnitudeDrop, info.StarRaHours, info.StarDecDegrees, info.AsteroidDiameter });
            Assert.Equal(2, info.EventInfoVersion);
        }

        [Fact]
        public void HidesTheActionAndSendsNothingWithoutThePipeOrAnInterface()
        {
            // No pipe file exists at this point, so the action is hidden even for a full Event.
            Assert.False(m_addin.ShouldDisplayAction(1, new Event()));
            m_addin.ExecuteAction(1, new Event(), null, new OWEventArguments());
            // The plain AsteroidEvent passes ShouldDisplayAction inside Forward but adds nothing
            // to the pipe, so both reads must match.
            Assert.Equal(Forward(m_event), Forward(new AsteroidEvent(), m_event));
        }
    }
}
