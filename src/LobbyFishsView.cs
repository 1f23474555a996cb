/*
 * Empty MonoBehaviour that declares no fields or behaviour.
 */
using EatMe.Config;
using EatMe.GameData;
using EatMe.Lobby;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using BranoVex.Util;
using UnityEngine;

public class LobbyFishsView : MonoBehaviour
{
}
