// Stand-in for the Umeng analytics SDK (an analytics service): events are printed to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Console.WriteLine($"Umeng.Start appKey={appKey} channel={channelId}");
        public static void Event(string eventId) => Console.WriteLine("Umeng.Event " + eventId);
        public static void Event(string eventId, Dictionary<string, string> attributes) =>
            Console.WriteLine("Umeng.Event " + string.Join(" ", attributes.Select(a => a.Key + "=" + a.Value).Prepend(eventId)));
    }
}
