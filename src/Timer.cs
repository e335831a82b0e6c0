/*
 * Turns dispatcher signals on the TIMER channel into delayed, optionally repeated signals. Init
 * creates one persistent behaviour and subscribes to the channel. Each signal is parsed into a
 * target signal, a repeat count and a delay. A coroutine on the behaviour then sends the target
 * after each delay.
 */
using System.Collections;
using UnityEngine;

public static class Timer
{
    private static TimerBehaviour instance;
    
    public static void Init ()
    {
        if (instance)
        {
            return;
        }
        instance = new GameObject("TimerBehaviour").AddComponent<TimerBehaviour>();
        GameObject.DontDestroyOnLoad(instance.gameObject);
        Dispatcher.Subscribe("TIMER", OnSignalReceived);
    }

    private static void OnSignalReceived(string signal)
    {
        // For "TIMER?time=5&loop=3&signal=TICK" this yields the query part, which gives time 5,
        // loop 3 and signal TICK, so TICK is sent three times, five seconds apart. A string with
        // no '?' or with more than one is ignored.
        string[] signalParts = signal.Split(new char[] { '?' }, System.StringSplitOptions.RemoveEmptyEntries);
        
        if (signalParts.Length != 2)
        {
            return;
        }

        string[] parts = signalParts[1].Split(new char[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries);

        string dataSignal = string.Empty;
        int dataLoop = 1;
        int dataTime = 0;

        foreach (var part in parts)
        {
            string[] keyValue = part.Split(new char[] { '=' }, System.StringSplitOptions.RemoveEmptyEntries);

            // Pairs without a value, such as loop=, collapse to one entry and are skipped; loop
            // then stays at its default of 1. Unknown keys are ignored, and non-numeric loop or
            // time values throw.
            if (keyValue.Length != 2)
            {
                continue;
            }
            switch (keyValue[0])
            {
                case "loop":
                    dataLoop = int.Parse(keyValue[1]);
                    break;
                
                case "time":
                    dataTime = int.Parse(keyValue[1]);
                    break;

                case "signal":
                    dataSignal = keyValue[1];
                    break;
            }
        }
        instance.StartTimer(dataSignal, dataLoop, dataTime);
    }

    private class TimerBehaviour : MonoBehaviour
    {
        public void StartTimer(string dataSignal, int dataLoop, int dataTime)
        {
            // A zero delay, which is also what a missing time gives, or a missing target signal
            // cancels the timer.
            if (dataTime == 0 || string.IsNullOrEmpty(dataSignal))
            {
                return;
            }
            StartCoroutine(CoroutineTimer(dataSignal, dataLoop, dataTime));    
        }

        IEnumerator CoroutineTimer(string dataSignal, int dataLoop, int dataTime)
        {
            // A loop of -1 repeats forever, while 0 or any other negative value sends nothing; the
            // wait comes before each send.
            while (dataLoop > 0 || dataLoop == -1)
            {
                if (dataLoop > 0)
                {
                    dataLoop--;
                }
                yield return new WaitForSeconds(dataTime);
                Dispatcher.SendSignal(dataSignal);
            };
        }
    }
}
