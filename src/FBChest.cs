/*
 * Labels a chest with the connect bonus from the game settings packet. Awake caches the first
 * TextMeshProUGUI beneath it and subscribes to the lobby service's settings event, and each packet
 * received rewrites the label.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FBChest : MonoBehaviour
{
    TextMeshProUGUI bonusText;
    public Button ClickButton;

    void Awake()
    {
        bonusText = GetComponentInChildren<TextMeshProUGUI>();
        Singleton<LobbyService>.Instance.OnReceivedGameSettingEvent += OnReceiveGameSettings;
    }

    private void OnReceiveGameSettings(SM_GAME_SETTINGS packet)
    {
        if (bonusText != null && MonoSingleton<ConfigService>.Instance != null)
        {
            // For example, a bonus of 50 is shown as "+50".
            bonusText.text = string.Format("+{0}", packet.FBConnectBonus);
        }
    }
}
