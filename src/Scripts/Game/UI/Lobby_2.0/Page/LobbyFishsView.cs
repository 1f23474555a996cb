using EatMe.Config;
using EatMe.FishUpgrade;
using EatMe.GameData;
using EatMe.GameData.Entities;
using EatMe.Lobby;
using EatMe.Models;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using BranoVex.Purchasing;
using BranoVex.Util;
using Calleza.Entities;
using UnityEngine;

public class LobbyFishsView : MonoBehaviour
{
}
