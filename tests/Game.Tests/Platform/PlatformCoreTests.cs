/*
 * Checks CoreFunctionalities' push token flow and its calls into Java against a local
 * PushTokenServer. Core writes the server address into the plugin platform data, sets the
 * platform, makes the component and runs one frame. Token delivers a token by SendMessage, as the
 * Java side would, then runs frames until the request manager has nothing in flight.
 * AndroidJavaClass.calls records every call into Java and is cleared for each test, and the server
 * is disposed after each test.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    // CoreFunctionalities with the platform settings, the request manager and a loopback push-token server.
    public class PlatformCoreTests : EngineTest
    {
        /// <summary>
        /// Records every request it receives and can be set to fail them.
        /// </summary>
        readonly PushTokenServer m_Server = new PushTokenServer();

        public PlatformCoreTests()
        {
            AndroidJavaClass.calls.Clear();
        }

        public override void Dispose()
        {
            m_Server.Dispose();
            base.Dispose();
        }

        static CoreFunctionalities Core(string server, RuntimePlatform platform = RuntimePlatform.Android)
        {
            // Set before the component exists so that its start-up sees this address; the theory
            // test shows an empty value leads to no send.
            PluginPlatformData.Instance.SetData("Galdavo_CoreFunctionalities", "PushNotif_Server", server);
            Application.platform = platform;
            CoreFunctionalities core = new GameObject("CoreFunctionalities").AddComponent<CoreFunctionalities>();
            Frames(1);
            return core;
        }

        // As the Java side does: the token reaches the object named at init; then frames run until the answer is in.
        static void Token(CoreFunctionalities core, string token)
        {
            core.SendMessage("DidRegisterPushNotification", token);
            Stopwatch watch = Stopwatch.StartNew();
            // The do-while always runs at least one frame. The 10 second cap stops a stuck request
            // from hanging the test, and the assertion then fails it.
            do Frames(1); while (ServerRequestManager.Instance.RequestsInFlight > 0 && watch.Elapsed.TotalSeconds < 10);
            Assert.Equal(0, ServerRequestManager.Instance.RequestsInFlight);
        }

        [Fact]
        public void PushTokenIsCleanedSentOnceAndConfirmed()
        {
            CoreFunctionalities core = Core(m_Server.address);
            // Init passes the game object's name, which is where the Java side sends its messages.
            Assert.Equal(new object[] { "CoreFunctionalities" }, AndroidJavaClass.calls.Single(c => c.methodName == "CoreFunctionalities_Init").args);

            // The first token loses its angle brackets and spaces and becomes abcdef. The second
            // is already abcdef, so it is not sent again. The third becomes 1234 and is sent.
            Token(core, "<ab cd ef>");
            Token(core, "abcdef");
            Token(core, "<12 34>");

            PushTokenServer.Request[] sent = m_Server.requests;
            Assert.Equal(2, sent.Length);
            Assert.All(sent, r => Assert.Equal("pushnotiftoken", r.command));
            Assert.Equal(new[] { "abcdef", "1234" }, sent.Select(r => r.data["token"]));
            // The Android type is 2; the theory test shows 1 for iPhone.
            Assert.Equal("2", sent[0].data["type"]);
        }

        [Fact]
        public void FailedTokenIsSentAgain()
        {
            CoreFunctionalities core = Core(m_Server.address);
            // A failed send is not recorded as confirmed, so the same token is sent again. Once it
            // is confirmed, a third delivery sends nothing.
            m_Server.fail = true;
            Token(core, "abcd");
            m_Server.fail = false;
            Token(core, "abcd");
            Token(core, "abcd");
            Assert.Equal(2, m_Server.requests.Length);
        }

        [Theory]
        [InlineData(false, RuntimePlatform.Android, null)]
        [InlineData(true, RuntimePlatform.WebGLPlayer, null)]
        [InlineData(true, RuntimePlatform.IPhonePlayer, "1")]
        public void TokenGoesOnlyToAConfiguredServerOnAPhone(bool server, RuntimePlatform platform, string type)
        {
            // With no server, or on a platform that isn't a phone, nothing is sent and
            // SingleOrDefault gives null.
            Token(Core(server ? m_Server.address : "", platform), "abcd");
            Assert.Equal(type, m_Server.requests.Select(r => r.data["type"]).SingleOrDefault());
        }

        [Fact]
        public void ConfirmedTokenSurvivesRestart()
        {
            Token(Core(m_Server.address), "abcd");
            // Saving keeps the confirmed token through a new component and a new save manager.
            SaveGameManager.Instance.Save();

            Object.DestroyImmediate(CoreFunctionalities.Instance.gameObject);
            Object.DestroyImmediate(SaveGameManager.Instance.gameObject);
            CoreFunctionalities core = Core(m_Server.address);
            Token(core, "abcd");
            Assert.Single(m_Server.requests);

            // ResetAll forgets the token, so the same token is sent once more.
            SaveGameManager.Instance.ResetAll();
            Token(core, "abcd");
            Assert.Equal(2, m_Server.requests.Length);

            // An older save holds the current token alone.
            Object.DestroyImmediate(core.gameObject);
            Object.DestroyImmediate(SaveGameManager.Instance.gameObject);
            // Writes an older-layout save by hand in which the CoreFunctionalities section holds
            // only the token. That token still counts as confirmed, so no new request follows.
            using (var file = new System.IO.BinaryWriter(System.IO.File.Create(SaveGameManager.FilePath)))
            {
                file.Write(1);
                file.Write("CoreFunctionalities");
                file.Write(5);
                file.Write("abcd");
            }
            Token(Core(m_Server.address), "abcd");
            Assert.Equal(2, m_Server.requests.Length);
        }

        [Fact]
        public void RateThisAppAsksJavaOnceAndOnlyYesAccepts()
        {
            CoreFunctionalities core = Core("");
            bool? rated = null;
            // A second request made while one is open returns false and its callback is dropped,
            // so only the first callback receives the answer.
            Assert.True(core.ShowRateThisAppDialog("Title", "Text", "Rate", "No", r => rated = r));
            Assert.False(core.ShowRateThisAppDialog("Title", "Text", "Rate", "No", r => rated = !r));
            AndroidJavaClass.Call call = AndroidJavaClass.calls.Single(c => c.methodName == "CoreFunctionalities_ShowRateThisApp");
            Assert.Equal(new object[] { "Title", "Text", "Rate", "No", ApplicationSettings.GetBundleID() }, call.args);

            // YES counts as accepted, and the later lowercase yes gives false, so the match is
            // case-sensitive.
            core.SendMessage("RateThisAppResult", "YES");
            Assert.True(rated);
            Assert.True(core.ShowRateThisAppDialog("Title", "Text", "Rate", "No", r => rated = r));
            core.SendMessage("RateThisAppResult", "yes");
            Assert.False(rated);
        }

        [Fact]
        public void MuteSwitchStateReachesTheCaller()
        {
            CoreFunctionalities core = Core("");
            bool? muted = null;
            core.DetectMuteSwitch(m => muted = m);
            // Only one Java call is made for the mute switch while a request is pending, and the
            // first callback receives the answer.
            core.DetectMuteSwitch(m => muted = false);
            Assert.Single(AndroidJavaClass.calls, c => c.methodName == "CoreFunctionalities_DetectMuteSwitch");
            core.SendMessage("Mute_State", "true");
            Assert.True(muted);
            core.DetectMuteSwitch(m => muted = m);
            // After an answer a new request goes through, and TRUE in capitals arrives as false.
            core.SendMessage("Mute_State", "TRUE");
            Assert.False(muted);
        }
    }
}
