/*
 * Checks the dispatcher's routing in-process through a single sequence of subscribe, send and
 * unsubscribe calls.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>The signal routing the game relies on (in-process).</summary>
    [Collection("InProcess")]
    public class DispatcherTests
    {
        [Fact]
        public void RoutesOnTheNameBeforeTheQueryInOrderAndLetsHandlersResubscribe()
        {
            var got = new List<string>();
            Action<string> late = s => got.Add("late " + s);
            Action<string> second = null;
            Action<string> first = s =>
            {
                got.Add("first " + s);
                Dispatcher.Unsubscribe("T_ROUTE", second);
                Dispatcher.Subscribe("T_ROUTE", late);
                Dispatcher.SendSignal("T_INNER");
            };
            second = s => got.Add("second " + s);
            Dispatcher.Subscribe("T_ROUTE", first);
            Dispatcher.Subscribe("T_ROUTE", second);
            Dispatcher.Subscribe("T_INNER", s => got.Add("inner"));

            // Handlers get the full signal with its query, and the nested T_INNER runs at once.
            // Second still runs for this send although first unsubscribed it, while late waits for
            // the next send.
            Dispatcher.SendSignal("T_ROUTE?a=1&b=2");
            // Only whole names match, so the T_ROUTE handlers ignore this signal.
            Dispatcher.SendSignal("T_ROUTE_OTHER");
            Dispatcher.Unsubscribe("T_ROUTE", first);
            Dispatcher.SendSignal("T_ROUTE");

            Assert.Equal(new[] { "first T_ROUTE?a=1&b=2", "inner", "second T_ROUTE?a=1&b=2", "late T_ROUTE" }, got);
        }
    }
}
