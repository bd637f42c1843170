// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuSDKAPI, starts the SDK; no ad network is reached
using System;
using UnityEngine;

namespace UpArpuAds.Api
{
    public class UpArpuSDKAPI
    {
        public static void initSDK(string appId, string appKey, UpArpuSDKInitListener listener)
        {
            Debug.Log("[ads] SDK started for app " + appId);
            if (listener != null) listener.initSuccess();
        }
    }
}
