// Stand-in for the Facebook SDK (Facebook.Unity): no network here, so initialization succeeds at
// once and each analytics call prints one line with the event and its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[Facebook] ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var values = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("[Facebook] LogAppEvent " + logEvent + (valueToSum == null ? "" : " " + valueToSum) + " {" + values + "}");
        }
    }
}
