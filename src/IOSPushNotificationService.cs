/*
 * Declares an empty singleton MonoBehaviour that adds no members beyond those of MonoSingleton.
 */
using EatMe.PushNotification;
using EatMe.Scripts.Util;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Packets;
using UnityEngine;
using VoxelBusters.NativePlugins;
using EatMe.Config;
using Debug = BranoVex.Util.Debug;

public class IOSPushNotificationService : MonoSingleton<IOSPushNotificationService>
{
}
