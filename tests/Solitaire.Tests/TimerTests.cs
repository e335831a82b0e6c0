/*
 * Checks the TIMER signal in process: each test subscribes a list to a signal name through
 * Dispatcher, sends TIMER queries with signal, time and loop parameters, and advances simulated
 * time with EngineHost.Run before counting what fired.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>The TIMER signal: parameters, delay and repeats, over simulated time (in-process).</summary>
    [Collection("InProcess")]
    public class TimerTests
    {
        private static List<string> Fired(string name)
        {
            var fired = new List<string>();
            Dispatcher.Subscribe(name, s => fired.Add(s));
            return fired;
        }

        [Fact]
        public void FiresTheNamedSignalEveryIntervalForTheGivenLoops()
        {
            Timer.Init();
            // Calling Init twice must not double the timers: the counts below allow only one
            // firing per interval.
            Timer.Init();
            List<string> three = Fired("T_THREE"), forever = Fired("T_FOREVER");
            Dispatcher.SendSignal("TIMER?signal=T_THREE&time=2&loop=3");
            Dispatcher.SendSignal("TIMER?time=1&loop=-1&signal=T_FOREVER");
            EngineHost.Run(1.9f);
            Assert.Empty(three);
            // At 2.1 s the 2 s timer has fired once.
            EngineHost.Run(0.2f);
            Assert.Single(three);
            EngineHost.Run(8);
            Assert.Equal(3, three.Count);
            // By 10.1 s the 2 s timer has stopped at its 3 loops, while the 1 s timer with loop -1
            // has fired 10 times.
            Assert.Equal(10, forever.Count);
            Assert.Equal("T_THREE", three[0]);
        }

        [Fact]
        public void IgnoresATimerWithoutNameTimeOrQuery()
        {
            Timer.Init();
            List<string> fired = Fired("T_NEVER");
            // Zero time, an empty name, zero loops and no query at all are each dropped.
            Dispatcher.SendSignal("TIMER?signal=T_NEVER&time=0");
            Dispatcher.SendSignal("TIMER?time=1&signal=");
            Dispatcher.SendSignal("TIMER?signal=T_NEVER&time=1&loop=0");
            Dispatcher.SendSignal("TIMER");
            EngineHost.Run(3);
            Assert.Empty(fired);
        }
    }
}
