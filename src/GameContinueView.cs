/*
 * Drives the game-continue panel. Awake fills the labels with localized text and forwards respawn
 * button clicks to a C# event. Show toggles the panel and its respawn section. The setters format
 * rank, kills, respawn cost and respawn time. UpdateTimer replaces the respawn section with the
 * game-end countdown and pops each new number.
 */
using System;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.UI.Game;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class GameContinueView : MonoBehaviour, BranoVex.Util.IView
{
	public Text rankText;

	public TextMeshProUGUI rankNumText;

	public Text killsText;

	public TextMeshProUGUI killsNumText;

	public Text RespawnNowText;

	public TextMeshProUGUI RespawnNowCost;

	public Text RespawnText;

	public TextMeshProUGUI RespawnTimeText;

	public Text GameEndsInText;

	public TextMeshProUGUI TimerText;

	public Button RespawnNowBtn;

    public GameObject respawnView;

    public GameObject timerView;

    /// <summary>
    /// Raised with no arguments on a respawn click; the null check makes a missing subscriber
    /// harmless.
    /// </summary>
    public event Action OnRespawnNowClickedEvent;

	private void Awake()
	{
		Localization();
		RespawnNowBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnRespawnNowClicked));
	}

	private void Localization()
	{
        RespawnNowText.text = LanguageManager.Instance.GetTextValue("GameContinue_RespawnNow");
        killsText.text = LanguageManager.Instance.GetTextValue("GameContinue_Kills");
        RespawnText.text = LanguageManager.Instance.GetTextValue("GameContinue_RespawnIn");
        rankText.text = LanguageManager.Instance.GetTextValue("Rank");
        GameEndsInText.text = LanguageManager.Instance.GetTextValue("GameContinue_GamesEndIn");
	}

	public void Show(bool flag, bool ableRespawn = false)
    {
		gameObject.SetActive(flag);

        // The respawn section appears only when the panel is shown and respawn is allowed. The
        // timer view is always hidden here until UpdateTimer shows it.
        var showRespawn = flag && ableRespawn;
        respawnView.SetActive(showRespawn);
        timerView.SetActive(false);

        if (showRespawn)
        {
            ShowRespawnView ();
        }
	}

    protected void ShowRespawnView()
	{
		var selectedFish = FishCollectionService.Instance.GetSelectedFish();
		Debug.LogFormat("Show GameContinue : {0} with skin {1}", (FishType)selectedFish.FishId, selectedFish.ActiveSkinId);
        GameController.Instance.SetEffectTimeSkillStatus(false);
    }

	public void SetRespawnNowCost(int cost, bool hasEnoughCoin)
    {
		RespawnNowBtn.interactable = hasEnoughCoin;
		// Without enough coins the button is disabled and the price is replaced by the localized
		// out-of-coins text in red. Otherwise the price is followed by TextMeshPro inline sprite
		// 0.
		RespawnNowCost.text = hasEnoughCoin ? string.Format("{0} <sprite=0>", cost) : LanguageManager.Instance.GetTextValue("GameContinue_OutOfCoins");
		RespawnNowCost.color = hasEnoughCoin ? Color.white : Color.red;
	}

    private void OnRespawnNowClicked()
    {
        if (OnRespawnNowClickedEvent != null)
            OnRespawnNowClickedEvent();
    }

	public void SetRespawnTime(float timeInSec)
	{
		// Rounds to whole seconds, so 4.6 shows as "5".
		RespawnTimeText.text = string.Format("{0:0}", timeInSec);
	}

	public void SetRank(short rank)
	{
		// Pads to two digits: 7 shows as "07", while 123 stays "123".
		rankNumText.text = string.Format("{0:00}", rank);
	}

	public void SetKills(short kills)
	{
		killsNumText.text = string.Format("{0:00}", kills);
	}

    public void UpdateTimer(int time)
    {
        if(respawnView.activeSelf)
        {
            respawnView.SetActive(false);
        }

        TimerText.text = time.ToString("0");
        // The text is updated even when inactive, but the view and animation change only while
        // this component is active and enabled.
        if (isActiveAndEnabled)
        {
            if (!timerView.gameObject.activeSelf)
                timerView.SetActive(true);

            TimerText.transform.localScale = Vector3.one * 3f;
            // Stopping the previous tween lets each tick restart cleanly from scale 3, shrinking
            // to 1 over 0.25 seconds.
            iTween.Stop(TimerText.gameObject);
            iTween.ScaleTo(TimerText.gameObject, Vector3.one, 0.25f);
        }
    }
}
