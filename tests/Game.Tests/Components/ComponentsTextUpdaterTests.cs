/*
 * Tests the TextUpdater counter on a Text label. InitValues sets the start value and the callback,
 * and shows the value with the culture's thousands separator. RefreshValue then eases the shown
 * value, up or down, toward a new target, ends exactly on it and calls back once. CountTo steps
 * the engine frame by frame and records every value the counter shows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Components
{
    public class ComponentsTextUpdaterTests : ComponentsTest
    {
        /// <summary>
        /// Read from the current culture, so the expected strings match the group separator the
        /// formatting uses.
        /// </summary>
        static readonly string s_Sep = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;

        static TextUpdater Counter(out Text label)
        {
            // Text and TextUpdater are added together on one active object.
            GameObject go = new GameObject("Gems", typeof(Text), typeof(TextUpdater));
            label = go.GetComponent<Text>();
            return go.GetComponent<TextUpdater>();
        }

        // The counter runs on the wall clock on purpose (its pace ignores timeScale): frames run until its 0.3 s are up.
        static List<ulong> CountTo(TextUpdater counter, ulong value, Func<bool> done)
        {
            // One frame first, so the counter has started before its speed and target are set.
            Frames(1);
            counter.SetupSpeed(0.3f, 0.3f, 8f);
            counter.RefreshValue(value);
            List<ulong> seen = new List<ulong>();
            Stopwatch watch = Stopwatch.StartNew();
            // The five-second wall-clock cap ends the loop if the callback never fires, and the
            // assert after it then fails the test.
            while (!done() && watch.Elapsed.TotalSeconds < 5)
            {
                // Each step advances one frame, and the value shown after it is kept to check the
                // easing later.
                EngineHost.Step();
                seen.Add(counter.CurrentValue);
            }
            Assert.True(done());
            return seen;
        }

        [Fact]
        public void CountsUpThroughEasedValuesThenCallsBackOncePerRefresh()
        {
            int calls = 0;
            TextUpdater counter = Counter(out Text label);
            counter.InitValues(() => calls++, 1000);
            Assert.Equal("1" + s_Sep + "000", label.text);

            List<ulong> seen = CountTo(counter, 5000, () => calls > 0);
            Assert.Contains(seen, v => v > 1000 && v < 5000);
            // Zipping the list with itself shifted by one compares each value with the next, so
            // this asserts that no value ever drops.
            Assert.True(seen.Zip(seen.Skip(1), (a, b) => a <= b).All(up => up));
            Assert.Equal(5000UL, seen.Last());
            Assert.Equal("5" + s_Sep + "000", label.text);

            // Refreshing to the value already reached is expected not to start another count, so
            // the callback stays at one call.
            counter.RefreshValue(5000);
            Frames(10);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void CountsDownAndSnapsExactlyOnTheTarget()
        {
            int calls = 0;
            TextUpdater counter = Counter(out Text label);
            counter.InitValues(() => calls++, 123456789);
            // The eased value is float arithmetic: only the snap lands on 7 exactly and ends the count.
            List<ulong> seen = CountTo(counter, 7, () => calls > 0);
            Assert.Contains(seen, v => v > 7 && v < 123456789);
            Assert.True(seen.Zip(seen.Skip(1), (a, b) => a >= b).All(down => down));
            Assert.Equal(7UL, seen.Last());
            // 7 has no group separator, unlike the four-digit values above.
            Assert.Equal("7", label.text);
        }
    }
}
