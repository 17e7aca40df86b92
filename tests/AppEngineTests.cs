/*
 * Tests of the app-engine bridge, each started on a fresh host with TestHost.Fresh, with frames
 * driven by EngineLoop.Step. A native event must reach its registered observers only on the next
 * frame, and a queued action that throws must run once without breaking the loop. Remote
 * attributes must parse typed values from their string form the same way under a comma-decimal
 * culture. The logger factory must hand back the Android logger, which writes through the native
 * log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AndroidStandIns;
using Renvarix.AppEngine;
using Renvarix.AppEngine.Internal;
using UnityEngine;
using Xunit;

namespace Blackjack.Tests
{
    public class AppEngineTests
    {
        /// <summary>
        /// Records each event delivered to it, in order, so a test can count deliveries and inspect
        /// their contents.
        /// </summary>
        private class Observer : IEventObserver
        {
            public readonly List<AEEvent> Received = new List<AEEvent>();

            public void notifyEvent(AEEvent evt)
            {
                Received.Add(evt);
            }
        }

        [Fact]
        public void ObserverReceivesNativeEventOnTheNextFrameAndNotAfterRemoval()
        {
            TestHost.Fresh();
            var observer = new Observer();
            var removed = new Observer();
            // Two observers register under the same type and the second is removed at once. The
            // first must still be called, and the removed one must get nothing.
            EventDispatcher.Instance.AddObserver("reward", observer);
            EventDispatcher.Instance.AddObserver("reward", removed);
            EventDispatcher.Instance.RemoveObserver("reward", removed);

            // The chips value is read back through Convert.ToInt64, so the assertion holds
            // whatever integer type the JSON parser chose; ok must come back as a boxed true.
            NativeEventDispatcher.getInstance().postEvent("reward", null, "{\"chips\":300,\"ok\":true}");
            // postEvent itself delivers nothing; the event arrives only after the next
            // EngineLoop.Step.
            Assert.Empty(observer.Received);
            EngineLoop.Step(EngineLoop.FrameTime);

            AEEvent evt = Assert.Single(observer.Received);
            Assert.Equal("reward", evt.Type);
            Assert.Equal(300L, Convert.ToInt64(evt.Attributes["chips"]));
            Assert.Equal(true, evt.Attributes["ok"]);
            Assert.Empty(removed.Received);

            int runs = 0;
            // The action counts its run and then throws. Neither of the two steps that follow may
            // let the exception escape or run the action again, so runs ends at 1.
            DispatchQueue.Instance.ExecuteAsync(() => { runs++; throw new InvalidOperationException("queued"); });
            EngineLoop.Step(EngineLoop.FrameTime);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void RemoteAttributesParseTypedValuesAndAnswerNullOtherwise()
        {
            string dataPath = TestHost.Fresh();
            // Every value is stored as a JSON string, so each typed getter must parse text.
            // 9000000000 is above int's maximum of 2147483647, so it is read with getLongValue,
            // and x12 is not a number.
            File.WriteAllText(Path.Combine(dataPath, "remote_attributes.json"),
                "{\"count\":\"12\",\"big\":\"9000000000\",\"ratio\":\"0.5\",\"flag\":\"true\",\"bad\":\"x12\"}");
            RemoteAttributes attributes = AppEngine.Instance.RemoteAttributes;
            // A device whose locale writes decimals with a comma reads the same remote values.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is restored before any assertion runs, so a failing check cannot leave
            // de-DE set for the tests that follow.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            float? ratio = attributes.getFloatValue("ratio");
            double? doubleRatio = attributes.getDoubleValue("ratio");
            CultureInfo.CurrentCulture = culture;

            Assert.Equal(12, attributes.getIntValue("count"));
            Assert.Equal(9000000000L, attributes.getLongValue("big"));
            Assert.Equal(0.5f, ratio);
            Assert.Equal(0.5d, doubleRatio);
            Assert.Equal(true, attributes.getBooleanValue("flag"));
            Assert.Equal("x12", attributes.getStringValue("bad"));
            // A value that does not parse and a key that does not exist both give null, while
            // getStringValue still returns the raw text of a key that exists.
            Assert.Null(attributes.getIntValue("bad"));
            Assert.Null(attributes.getIntValue("missing"));
            Assert.Null(attributes.getStringValue("missing"));
        }

        [Fact]
        public void LoggerLogsThroughTheNativeLogger()
        {
            TestHost.Fresh();
            AELogger logger = AELogger.GetLogger("AppEngine/U", "Tests");
            // On this host the factory returns the Android logger type.
            Assert.IsType<LoggerAndroid>(logger);

            // TestHost.Output captures what the call writes; the text must contain both the tag
            // and the message with 7 formatted in.
            string output = TestHost.Output(() => logger.Warn("value {0}", 7));
            Assert.Contains("AppEngine/U", output);
            Assert.Contains("value 7", output);
            // GetLoggingClass returns the second argument that was given to GetLogger.
            Assert.Equal("Tests", logger.GetLoggingClass());
        }
    }
}
