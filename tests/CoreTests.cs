/*
 * Checks that the application state file round-trips. It also checks that every resolver entry
 * point hands out the same registered object, and that analytics events are posted as form data.
 * The tests share the "Application state" collection, so xUnit runs them one at a time with the
 * other tests in it. The analytics tests point ServerBaseUrl at a CapturingServer on a local port.
 * They read posts until the expected one arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.AppStates;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JPEGMini.Common.Statistic;
using Xunit;
using static JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4.GA4Parameters;

namespace JPEGmini.Tests
{
    /// <summary>
    /// The state, the locator and the analytics sender; the analytics go to a server of the test's own.
    /// </summary>
    [Collection("Application state")]
    public class CoreTests : StateTestBase
    {
        [Fact]
        public void State_SavedAndLoadedAgain_KeepsItsValues()
        {
            var state = FullApplicationState.CurrentState;
            state.HasRated = true;
            // These values are above int.MaxValue, so they check that the counters round-trip as
            // 64-bit numbers.
            state.TotalSpaceSaved = 5000000000;
            state.NextRatingNagCount = 6000000000;
            state.EulaAccepted = true;
            state.YarlsPreferences.SaveAsNewFiles = true;
            // One row is added to the single default row, so the reloaded collection should hold
            // exactly two, with this row at index 1.
            state.YarlsPreferences.ExportOptionsCollection.Add(new ExportOption { Id = 2001, Name = "Mine", CurrentType = ExportOptionsConstants.ExportOptionsEnum.MaxWidth, Value = "1024", IsCustom = true });
            state.AppStatistic.StatisticCollection.Add(new OperationStatistic { InProgress = true, PhotosProcessedCount = 3 });
            state.Save();

            // Load builds a new object and makes it the current state; the NotSame and Same checks
            // below confirm both.
            var loaded = FullApplicationState.Load();

            Assert.NotSame(state, loaded);
            Assert.Same(loaded, FullApplicationState.CurrentState);
            Assert.True(loaded.HasRated);
            Assert.Equal(5000000000, loaded.TotalSpaceSaved);
            Assert.Equal(6000000000, loaded.NextRatingNagCount);
            Assert.True(loaded.EulaAccepted);
            Assert.Equal(state.ClientId, loaded.ClientId);
            Assert.Equal(state.FirstUse, loaded.FirstUse);
            Assert.True(loaded.YarlsPreferences.SaveAsNewFiles);
            // The loaded rows replace the default ones instead of being added to them.
            Assert.Equal(2, loaded.YarlsPreferences.ExportOptionsCollection.Count);
            Assert.Equal("1024", loaded.YarlsPreferences.ExportOptionsCollection[1].Value);
            Assert.Equal(state.YarlsPreferences.CustomDefaultOptionsCollection.Count, loaded.YarlsPreferences.CustomDefaultOptionsCollection.Count);
            // A run that the exit cut short is kept, but no longer in progress.
            var run = Assert.Single(loaded.AppStatistic.StatisticCollection);
            Assert.Equal(3, run.PhotosProcessedCount);
            Assert.False(run.InProgress);
        }

        [Fact]
        public void State_UnreadableFile_StartsWithDefaultsAndIsReplacedBySave()
        {
            // Truncated JSON that cannot be parsed.
            File.WriteAllText(FullApplicationState.StateFilePath, "{ \"HasRated\": tr");

            var state = FullApplicationState.Load();

            // Load falls back to defaults: HasRated is false and there is a single default export
            // row.
            Assert.False(state.HasRated);
            Assert.Single(state.YarlsPreferences.ExportOptionsCollection);
            state.HasRated = true;
            state.Save();
            // Save overwrites the broken file, so the next load reads it.
            Assert.True(FullApplicationState.Load().HasRated);
        }

        [Fact]
        public void Locator_EveryNameHandsOutTheOneRegisteredObject()
        {
            var service = new TestService();
            FullDependencyResolver.Register<ITestService>(service);

            // All four lookup routes reach the same registration. A type that was never registered
            // throws InvalidOperationException.
            Assert.Same(service, ManageObjectFactory.Resolve<ITestService>());
            Assert.Same(service, ServiceLocator.Resolve<ITestService>());
            Assert.Same(service, ServiceLocator.Current.GetInstance<ITestService>());
            Assert.Same(service, IoC.Resolve<ITestService>());
            Assert.Throws<InvalidOperationException>(() => FullDependencyResolver.Resolve<IUnregisteredService>());
        }

        [Fact]
        public void Ga4Event_IsPostedAsTheMeasurementRequest()
        {
            using (var server = new CapturingServer())
            {
                // Points analytics at the capturing server for this test.
                SharedServices.SharedServices.ServerBaseUrl = server.BaseUrl;

                GA4.Current.SendEvent(EventType.activation_code_entered, new Dictionary<EventScopeDimensions, EventScopeDimensionsValues> { { EventScopeDimensions.sof, EventScopeDimensionsValues.failure } });

                string path;
                // Waits for the post whose "en" field names this event, answering and skipping
                // analytics left over from earlier tests.
                var form = server.NextPost("en", "activation_code_entered", out path);
                Assert.Equal("/analytics/ga4", path);
                // Expects protocol version 2, the measurement id, the state's client id, the event
                // name, and the failure value under ep.sof. The up fields carry the expected
                // channel and licence state.
                Assert.Equal("2", form["v"]);
                Assert.Equal("MEASUREMENT_ID_1", form["tid"]);
                Assert.Equal(FullApplicationState.CurrentState.ClientId, form["cid"]);
                Assert.Equal("1", form["_et"]);
                Assert.Equal("activation_code_entered", form["en"]);
                Assert.Equal("failure", form["ep.sof"]);
                Assert.Equal("win-pro-retail", form["up.schan"]);
                Assert.Equal("pre-trial", form["up.lstat"]);
            }
        }

        [Fact]
        public void UaEvent_IsPostedAsTheEventHit()
        {
            // FirstUse is moved 15 days back before sending; the hit is then expected to carry cd3
            // equal to "2".
            FullApplicationState.CurrentState.FirstUse = DateTime.Now.AddDays(-15);
            using (var server = new CapturingServer())
            {
                SharedServices.SharedServices.ServerBaseUrl = server.BaseUrl;

                AnalyticsTracker.Current.TrackEvent(NewEventCategories.Acquisition, NewEventActions.ClickedUseIxrinix, "Buy", 0);

                string path;
                // Matched on the hit type field t being "event".
                var form = server.NextPost("t", "event", out path);
                Assert.Equal("/analytics/ua", path);
                // A version 1 hit whose category, action, label and value come from the TrackEvent
                // arguments.
                Assert.Equal("1", form["v"]);
                Assert.Equal(FullApplicationState.CurrentState.ClientId, form["cid"]);
                Assert.Equal("event", form["t"]);
                Assert.Equal("Acquisition", form["ec"]);
                Assert.Equal("ClickedUseIxrinix", form["ea"]);
                Assert.Equal("Buy", form["el"]);
                Assert.Equal("0", form["ev"]);
                Assert.Equal("2", form["cd3"]);
                Assert.Equal("single-none", form["cd5"]);
            }
        }

        public interface ITestService
        {
        }

        /// <summary>
        /// Never registered, so resolving it shows the failing case.
        /// </summary>
        public interface IUnregisteredService
        {
        }

        private sealed class TestService : ITestService
        {
        }

        /// <summary>
        /// Takes one form post on a free local port and answers 200.
        /// </summary>
        private sealed class CapturingServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public CapturingServer()
            {
                // Binds to loopback on the port FreePort returns. The trailing slash is required
                // for an HttpListener prefix.
                BaseUrl = "http://127.0.0.1:" + FreePort() + "/";
                listener.Prefixes.Add(BaseUrl);
                listener.Start();
            }

            public string BaseUrl { get; }

            /// <summary>
            /// The next post whose field key holds value; others (analytics of earlier tests that
            /// are still on their way) are answered and passed over.
            /// </summary>
            public NameValueCollection NextPost(string key, string value, out string path)
            {
                while (true)
                {
                    // Takes one request per pass. If none arrives within 10 seconds, the test
                    // fails with "nothing was posted".
                    var contextTask = listener.GetContextAsync();
                    Assert.True(contextTask.Wait(TimeSpan.FromSeconds(10)), "nothing was posted");
                    var context = contextTask.Result;
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }

                    // Every post is answered 200 and closed before parsing, so senders of skipped
                    // posts are not left waiting.
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                    path = context.Request.Url.AbsolutePath;
                    var form = new NameValueCollection();
                    // Parses the body as URL-encoded form data: pairs split on '&', then key and
                    // value on '='. For example, "en=activation_code_entered&ep.sof=failure" gives
                    // two fields. A repeated key keeps its last value.
                    foreach (var pair in body.Split('&'))
                    {
                        var parts = pair.Split('=');
                        form[Decode(parts[0])] = Decode(parts[1]);
                    }

                    // Only a matching post is returned, so path then holds that post's path.
                    if (form[key] == value)
                        return form;
                }
            }

            public void Dispose()
            {
                listener.Close();
            }

            private static string Decode(string text)
            {
                // '+' becomes a space before percent-decoding, as form encoding uses it for
                // spaces; an encoded plus (%2B) still decodes to '+' because the decoding comes
                // after the replace.
                return Uri.UnescapeDataString(text.Replace('+', ' '));
            }
        }
    }
}
