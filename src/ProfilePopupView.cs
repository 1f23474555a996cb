/*
 * Fills a profile popup from a player's public info and stats packets, and reports close clicks to
 * any listener. SetProfileData is the single entry point: it sends each field to a protected
 * setter that formats it, mostly through localized templates looked up by key, and writes it into
 * the public UI references. The fish card's frame, level color and level text come from
 * FishCollectionService for the selected fish, not from the packets.
 */
using System;
using EatMe.Character;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ProfilePopupView : MonoBehaviour, EatMe.Profile.IProfilePopupView, IView
{
    /// <summary>
    /// Localization keys, resolved through LanguageManager each time a value is shown.
    /// </summary>
    private const string GamePlayedKey = "GamePlayed";
    private const string PlacedFirstKey = "PlacedFirst";
    private const string HighestTrophiesKey = "HighestTrophies";
    private const string FishCollectedKey = "FishCollected";

    /// <summary>
    /// These are used as string.Format templates with one argument: the player id or the fish
    /// level.
    /// </summary>
    private const string PlayerId = "GenericSetting_PlayerId";
    private const string FishCardLevel = "FishCard_Level";

    public Text playerName;

    public TextMeshProUGUI trophyText;
    public Text playerId;

    public Text LevelTextl;

    public FishIcon fishIcon;
    public Image FishCardFrame;

    public ProfilePopupValueView GamePlayerdValue;
    public ProfilePopupValueView PlaceTop1Value;
    public ProfilePopupValueView HighestTrophyValue;
    public ProfilePopupValueView FishCollectedValue;
    public ProfilePopupTournamentValueView TournamentValue;

    public Button CloseBtn;

    public event Action OnRequestClose;

    private void Awake()
    {
        // CloseBtn must be assigned before Awake runs, since the listener is attached only here.
        CloseBtn.onClick.AddListener(OnCloseClicked);
    }

    private void OnCloseClicked()
    {
        // With no subscribers the click is ignored.
        if(OnRequestClose != null)
            OnRequestClose();
    }

    public void SetProfileData(EMPublicPlayerInfoPD publicProfileInfo, EatMePlayerStatsPD playerStats)
    {
        SetPlayerId(publicProfileInfo.uniqueId);
        SetPlayerName(publicProfileInfo.displayName);
        // selectedFish arrives as a raw id and is cast to FishType here; the same raw id is used
        // for the collection lookup below.
        SetFish((FishType)publicProfileInfo.selectedFish, publicProfileInfo.fishSkinId);
        SetTrophy(playerStats.trophies);

        SetGamePlayed(playerStats.gamesPlayed);
        SetPlaceTop1(playerStats.topOneCnt);
        SetHighestTrophy(playerStats.bestTrophies);
        // The total is fixed at 7, so three collected fish show as "3/7".
        SetFishCollected(publicProfileInfo.collectedFishes.Length, 7);

        SetTournamentData(playerStats.tierOneWins, playerStats.tierTwoWins, playerStats.tierThreeWins,
                          playerStats.tierFourWins, playerStats.tierFiveWins);

        // Rarity and level are read from this result, so a null result would throw here.
        var fishSet = EatMe.FishCollection.FishCollectionService.Instance.GetCollectedFish(publicProfileInfo.selectedFish);

        SetFishRarity(fishSet.Rarity);
        SetFishLevel(fishSet.Level);
    }

    protected void SetPlayerId(long id)
    {
        playerId.text = string.Format(LanguageManager.Instance.GetTextValue(PlayerId), id);
    }

    protected void SetGamePlayed(int gamesPlayed)
    {
        GamePlayerdValue.SetValue(LanguageManager.Instance.GetTextValue(GamePlayedKey), gamesPlayed.ToString());
    }

    protected void SetPlaceTop1(int top1cnt)
    {
        PlaceTop1Value.SetValue(LanguageManager.Instance.GetTextValue(PlacedFirstKey), top1cnt.ToString());
    }

    protected void SetHighestTrophy(int trophy)
    {
        HighestTrophyValue.SetValue(LanguageManager.Instance.GetTextValue(HighestTrophiesKey), trophy.ToString());
    }

    protected void SetFishCollected(int collected, int total)
    {
        FishCollectedValue.SetValue(LanguageManager.Instance.GetTextValue(FishCollectedKey), String.Format("{0}/{1}", collected, total));
    }

    protected void SetTournamentData(int tier1, int tier2, int tier3, int tier4, int tier5)
    {
        TournamentValue.SetValue(tier1, tier2, tier3, tier4, tier5);
    }

    protected void SetPlayerName(string name)
    {
        playerName.text = name;
    }

    protected void SetTrophy(int trophy)
    {
        trophyText.text = trophy.ToString();
    }

    protected void SetFish(FishType fish, sbyte skinId)
    {
        fishIcon.SetFish(fish, 0, skinId);
    }

    protected void SetFishRarity(Rarity rarity)
    {
        // A single resource per rarity supplies both the card background and the level text color,
        // which keeps the frame and the level label matched.
        var resource = ResourcesService.Instance.GetFishCardResource(rarity);

        FishCardFrame.sprite = resource.Background;
        LevelTextl.color = resource.TextColor;
    }

    protected void SetFishLevel(int level)
    {
        LevelTextl.text = string.Format(LanguageManager.Instance.GetTextValue(FishCardLevel), level);
    }
}
