// Stand-in for the UTime plug-in (Assets.UTime: network UTC time).
// A plain stand-in with no network: answers this machine's UTC clock at launch plus the simulated time
// since, on the frame loop (Engine.Post), or (false, "offline", default) when UTime.Offline
// (env GARDEN_OFFLINE=1).
using System;
using UnityEngine;

namespace Assets.UTime
{
    public static class UTime
    {
        public static bool Offline = Environment.GetEnvironmentVariable("GARDEN_OFFLINE") == "1";

        public static void GetUtcTimeAsync(Action<bool, string, DateTime> callback)
        {
            Engine.Post(() =>
            {
                if (Offline) callback(false, "offline", default(DateTime));
                else callback(true, null, Engine.LaunchUtc.AddSeconds(Engine.now));
            });
        }
    }
}
