/*
 * Drives the lobby's top bar: it turns button clicks into public events, shows one shared bubble
 * message for the trophy, coin and shell icons, and displays the coin and shell counts. SetCoin
 * and SetDiamond remember the last value they were given. After the first call, a rise waits until
 * the end of the frame and, if no popup is open, starts flying icons from CoinShellAnimMgr and
 * then counts the label up. If a popup is open, the rise waits until PopupManager reports that all
 * popups are closed, which replays both animations. Shell counts are shown in diamondText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;
using TMPro;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.UI.Bubble;
using EatMe.FriendList;

public class LobbyTopBarView : MonoBehaviour 
{
    /// <summary>
    /// Caps the length of the count-up in steps of animationDelayTime, so any rise above 10 takes
    /// 10 * 0.125 = 1.25 seconds.
    /// </summary>
    private const int MaxFlyingCoinAndShell = 10;
    private const int NumOfEachIconRepresent = 10;
    /// <summary>
    /// Delay between launching the flying icons and starting the label's count-up.
    /// </summary>
    private const float animationTime = .5f;            //wait first
    /// <summary>
    /// Seconds of count-up per unit of rise. It is also the count-up timer's starting value, so a
    /// rise of 1 finishes on its first frame.
    /// </summary>
    private const float animationDelayTime = .125f;     //loop interval

    /// <summary>
    /// One bubble is shared by all three icons; each click re-initialises it with that icon's view
    /// data before setting its text.
    /// </summary>
    protected BubbleMsgController bubbleMsg;

    public CanvasGroup canvasGroup;
    public Text playerName;
    public TextMeshProUGUI trophyText;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI diamondText;
    public Button setting;
    public Button coinPlus;
    public Button diamondPlus;
    public Button playerNameBtn;
    public Button trophyBtn;
    public Button CoinIconBtn;
    public Button ShellIconBtn;

    public BubbleMsgViewData TrophyBubbleData;
    public BubbleMsgViewData CoinBubbleData;
    public BubbleMsgViewData ShellBubbleData;

    public TopBarInviteNotificationView InviteNotificationView;

    public event Action OnSettingClickedEvent;
    public event Action OnCoinClickedEvent;
    public event Action OnDiamondClickedEvent;
    public event Action OnPlayerNameClickedEvent;
    public event Action OnTrophyClickedEvent;
    public event Action OnCoinIconClickedEvent;
    public event Action OnShellIconClickedEvent;

    private Transform targetTrans;

    /// <summary>
    /// Value currently shown in coinText; the count-up lerps from here.
    /// </summary>
    private int currCoins = 0;
    /// <summary>
    /// Latest value passed to SetCoin; the count-up reads it every frame as its target.
    /// </summary>
    private int lastCoins = 0;
    /// <summary>
    /// Rise since the previous SetCoin call; it sets the count-up length and is cleared when the
    /// count-up begins.
    /// </summary>
    private int coinDiff = 0;

    private int currShells = 0;
    private int lastShells = 0;
    private int shellDiff = 0;

    /// <summary>
    /// Set while a coin rise is waiting to animate and cleared when the count-up begins, so later
    /// replays from OnAllPopupClosed do nothing.
    /// </summary>
    private bool startCoinAnim;
    private bool startShellAnim;

    /// <summary>
    /// The first SetCoin only records the value, so the opening count never animates.
    /// </summary>
    private bool coinInited = false;
    private bool shellInited = false;






    private void Awake()
    {
        setting.onClick.AddListener(OnSettingClicked);
        coinPlus.onClick.AddListener(OnCoinClicked);
        diamondPlus.onClick.AddListener(OnDiamondClicked);
        playerNameBtn.onClick.AddListener(OnPlayerNameClicked);
        trophyBtn.onClick.AddListener(OnTrophyClicked);
        CoinIconBtn.onClick.AddListener(OnCoinIconClicked);
        ShellIconBtn.onClick.AddListener(OnShellIconClicked);

        bubbleMsg = new BubbleMsgController(TrophyBubbleData);
        // Lets animations held back by an open popup start once all popups are closed.
        MonoSingleton<PopupManager>.Instance.OnAllPopupClosed += OnAllPopupClosed;

    }

    private void Start()
    {
        // Places the bubble under the bar's parent, draws it on top and hides it until
        // ShowBubble(true).
        bubbleMsg.SetParent(transform.parent);
        bubbleMsg.BringToFront();
        bubbleMsg.Show(false);
    }

    

    private void OnCoinIconClicked()
    {
        // Re-targets the shared bubble to the coin icon before the event fires and the localized
        // text is set.
        bubbleMsg.Init(CoinBubbleData);

        if (OnCoinIconClickedEvent != null) { OnCoinIconClickedEvent(); }
        bubbleMsg.SetText(LanguageManager.Instance.GetTextValue("TopBarBubbleMsg_Coin"));
    }
    private void OnShellIconClicked()
    {
        bubbleMsg.Init(ShellBubbleData);
        if (OnShellIconClickedEvent != null) { OnShellIconClickedEvent(); }
        bubbleMsg.SetText(LanguageManager.Instance.GetTextValue("TopBarBubbleMsg_Shell"));
    }
    private void OnTrophyClicked()
    {
        bubbleMsg.Init(TrophyBubbleData);
        if (OnTrophyClickedEvent != null) { OnTrophyClickedEvent(); }
        bubbleMsg.SetText(LanguageManager.Instance.GetTextValue("TopBarBubbleMsg_Trophy"));
    }

    private void OnSettingClicked()
	{
		if(OnSettingClickedEvent != null)
		{
			OnSettingClickedEvent();
		}
	}

	private void OnCoinClicked()
    {
		if(OnCoinClickedEvent != null)
		{
			OnCoinClickedEvent();
		}
    }

	private void OnDiamondClicked()
    {
		if (OnDiamondClickedEvent != null)
		{
			OnDiamondClickedEvent();

		}
	}

    private void OnPlayerNameClicked() {
        if (OnPlayerNameClickedEvent != null)
        {
            OnPlayerNameClickedEvent();
        }
    }

    public void SetActive(bool flag)
    {
        // Hides the bar with alpha and blocks input, but keeps the GameObject active, so running
        // coroutines go on.
        canvasGroup.alpha = flag ? 1 : 0;
		canvasGroup.interactable = flag;
    }

	public void SetPlayerName(string name)
    {
        BranoVex.Util.Debug.LogFormat("Topbar SetPlayerName : {0} >> {1}", playerName.text, name);
        playerName.text = name;
    }

    public void SetTrophy(int trophy)
    {
        trophyText.text = trophy.ToString();
    }
    
    public void SetCoin(int coin)
    {
        if (!coinInited)
        {
            lastCoins = currCoins = coin;
            coinDiff = 0;
            coinInited = true;
        }
        else
        {
            // Example: if the last value was 100, SetCoin(130) gives coinDiff 30 and animates,
            // while SetCoin(90) gives -40 and sets the text at once.
            coinDiff = coin - lastCoins;
            lastCoins = coin;
            startCoinAnim = (coinDiff > 0);
        }

        if (!startCoinAnim)
        {
            SetCoinText(coin);
        }
        else
        {
            // The label keeps its old value until the count-up moves it.
            StartCoroutine(WaitForEndOfFrame(StartCoinAnimation));
        }
    }


    public void SetDiamond(long diamond)
    {
        // Forwards to the int overload, which tracks shells the same way SetCoin tracks coins.
        SetDiamond((int)diamond);
    }
    #region Coin and Shell TopBar Animation

    protected void SetDiamond(int diamond)
    {
        if (!shellInited)
        {
            lastShells = currShells = diamond;
            shellDiff = 0;
            shellInited = true;

        }
        else
        {
            shellDiff = diamond - lastShells;
            lastShells = diamond;
            startShellAnim = (shellDiff > 0);
        }

        if (!startShellAnim)
        {
            SetShellText(diamond);
        }
        else
        {
            StartCoroutine(WaitForEndOfFrame(StartShellAnimation));
        }
    }

    #endregion
    #region Handling Show/Hide of BuboleMsg
    public void ShowBubble(bool flag)
    {
        bubbleMsg.Show(flag);
    }
    #endregion

    #region Handling Show/Hide of InviteNotification
    public void ShowInviteNotification(GameInvitation data)
    {
		BranoVex.Util.Debug.LogWarning("==== ShowInviteNotification ====");

		InviteNotificationView.ShowNotification();
		InviteNotificationView.SetData(data);
    }

	public void HideInviteNotification()
    {
        InviteNotificationView.HideNotification();
	}
	#endregion

	#region UpdateAmount and PlayerName

    private void StartShellAnimation()
    {
        if (startShellAnim)
        {
            // The flag check turns a second call, such as one from OnAllPopupClosed, into a no-op
            // once the count-up has begun.
            MonoSingleton<CoinShellAnimMgr>.Instance.StartShells(diamondText.transform);
            StartCoroutine(DelayUpdateShellText());
        }
    }

    private void StartCoinAnimation()
    {
        if (startCoinAnim)
        {
            MonoSingleton<CoinShellAnimMgr>.Instance.StartCoins(coinText.transform);
            StartCoroutine(DelayUpdateCoinText());
        }
    }

    private void SetCoinText(int coin)
    {
        currCoins = coin;
        coinText.text = coin.ToString();
    }

    private void SetShellText(int shell)
    {
        currShells = shell;
        diamondText.text = shell.ToString();
    }

    /// <summary>
    /// Counts from the shown value to lastCoins. Example: going from 100 to 103 gives time 0.375.
    /// The timer starts at 0.125, so at 60 fps the first frame shows floor(100 + 3 * 0.378) = 101.
    /// Mathf.Lerp clamps the ratio, so the last frame shows exactly 103.
    /// </summary>
    IEnumerator DelayUpdateCoinText()
    {
        yield return new WaitForSeconds(animationTime);
        float startcoin = currCoins;
        float coin = currCoins;

        float time = Mathf.Min(coinDiff, MaxFlyingCoinAndShell)* animationDelayTime;
        float timer = animationDelayTime;
        float ratio = 0;

        // Cleared before the loop so that a later OnAllPopupClosed does not start a second
        // animation for the same rise.
        coinDiff = 0;
        startCoinAnim = false;
        do
        {
            timer += Time.deltaTime;
            ratio = (timer / (time));
            // lastCoins is read on every frame, so the target follows any SetCoin that arrives
            // during the count-up.
            coin = Mathf.Lerp(startcoin, lastCoins, ratio);
            SetCoinText(Mathf.FloorToInt(coin));
            yield return null;
        } while (timer < time);
    }

    /// <summary>
    /// Same count-up as DelayUpdateCoinText, applied to shells.
    /// </summary>
    IEnumerator DelayUpdateShellText()
    {
        yield return new WaitForSeconds(animationTime);
        float startShell = currShells;
        float shell = currShells;
        float time = Mathf.Min(shellDiff, MaxFlyingCoinAndShell) * animationDelayTime;
        float timer = animationDelayTime;
        float ratio = 0;
        shellDiff = 0;
        startShellAnim = false;
        do
        {
            timer += Time.deltaTime;
            ratio = (timer / (time));
            shell = Mathf.Lerp(startShell, lastShells, ratio);
            SetShellText(Mathf.FloorToInt(shell));
            yield return null;
        } while (timer < time);
    }

    /// <summary>
    /// Runs the callback at the end of the current frame, but drops it if a popup is showing. The
    /// pending flag stays set, so OnAllPopupClosed can still run it.
    /// </summary>
    IEnumerator WaitForEndOfFrame(Action callback)
    {
        yield return new WaitForEndOfFrame();
        if(!MonoSingleton<PopupManager>.Instance.HasAnyPopupShowing)
        {
            callback();
        }
        
    }

    /// <summary>
    /// Each start method checks its own flag, so only a currency whose rise was held back will
    /// animate.
    /// </summary>
    private void OnAllPopupClosed()
    {
        StartCoinAnimation();
        StartShellAnimation();
    }
    #endregion 
}
