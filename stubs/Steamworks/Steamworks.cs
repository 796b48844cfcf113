// Stand-in for the Steamworks.NET wrapper of the Steam client (NOT the real library): a local Steam
// client that reports itself running, has one fixed local user and keeps achievements in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }

        public override string ToString() { return m_SteamID.ToString(); }
    }

    public static class SteamUser
    {
        // The stand-in client's one local user.
        public const ulong LocalUserId = 76561190000000001UL;

        public static CSteamID GetSteamID() { return new CSteamID(LocalUserId); }
    }

    public static class SteamUserStats
    {
        private static HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            if (pchName == null) return false;
            achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && achieved.Contains(pchName);
            return pchName != null;
        }

        // Nothing to upload: the set achievements are already kept.
        public static bool StoreStats() { return true; }
    }
}

// Stand-in for Steamworks.NET's sample SteamManager script: the stand-in client is always running.
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
