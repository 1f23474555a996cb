/*
 * Does nothing but remove its own component from the game object in Start, leaving the object
 * itself in place.
 */
using UnityEngine;

using BranoVex.Network;
using BranoVex.Network.Packets;
using EatMe.GameData;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.Lobby;

namespace EatMe.Util
{
    public class CrashReportingInitializer : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            Destroy(this);
        }
    }
}
