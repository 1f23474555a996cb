/*
 * Coin announcement that slides two coin images out from the centre to their rest positions and
 * back, and shows a sprite chosen by CoinAnnouncmentType. EatCoin queues an announcement for each
 * configured entry matching the eaten coin type. It also opens a counting window by registering
 * CoinUpdate as a repeatable task. If enough coins are eaten before the COIN_GLORY entry's time
 * runs out, a COIN_GLORY announcement is queued. All rules come from the service's
 * coinAnnouncments list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using UnityEngine;

public class CoinAnnouncmentController : AnnouncmentController
{
    public enum CoinType
    {
        ANY = 0,
        COIN_1 = 1,
        COIN_2 = 2,
        COIN_3 = 3,
        TREASURE_BOX_1 = 4,
        TREASURE_BOX_2 = 5
    }

    public enum CoinAnnouncmentType
    {
        KING_OF_COINS,
        CHA_CHING,
        COIN_GLORY
    }

    [Serializable]
    public struct CoinAnnouncment
    {
        public CoinAnnouncmentType announcmentType;
        public CoinType coinType;
        public int count;
        /// <summary>
        /// Here count and time are read only from the COIN_GLORY entry: the coins needed and the
        /// seconds allowed.
        /// </summary>
        public float time;
    }

    public List<Sprite> coinImages;

    public UnityEngine.UI.Image coinText;

    public UnityEngine.UI.Image coinLeft;
    public UnityEngine.UI.Image coinRight;

    private Vector3 coinLeftDefaultPos;
    private Vector3 coinRightDefaultPos;

    private float coinTimer;
    private bool coinProcessing;
    private int coinCount;

    public override AnnouncmentType announcementType
    {
        get { return AnnouncmentType.COIN; }
    }

    /// <summary>
    /// On a struct list, FirstOrDefault returns an all-default entry when no COIN_GLORY is
    /// configured.
    /// </summary>
    private CoinAnnouncment coinGloryAnnouncment
    {
        get { return coinAnnouncments.FirstOrDefault(coin => coin.announcmentType == CoinAnnouncmentType.COIN_GLORY); }
    }

    private List<CoinAnnouncment> coinAnnouncments { get { return AnnouncmentService.Instance.coinAnnouncments; } }

    protected override void Awake()
    {
        base.Awake();
        iTween.Init(coinLeft.gameObject);
        iTween.Init(coinRight.gameObject);
        coinLeftDefaultPos = coinLeft.transform.localPosition;
        coinRightDefaultPos = coinRight.transform.localPosition;
        // The object starts hidden; the service activates it when a coin entry is dequeued.
        gameObject.SetActive(false);
    }

    public override void SetAnnouncmentValue(object value)
    {
        // The value must be a boxed CoinAnnouncmentType. Its number indexes coinImages, so the
        // sprite list must follow the enum order: KING_OF_COINS 0, CHA_CHING 1, COIN_GLORY 2.
        SetCoinImage((CoinAnnouncmentType)value);
    }

    private void SetCoinImage(CoinAnnouncmentType type)
    {
        coinText.sprite = coinImages[(int)type];
        coinText.SetNativeSize();
    }

    protected override void OnEnable()
    {
        // These tweens are added to the shared list so ForceStopAnnouncment can destroy them along
        // with the base scale tween.
        AddTween(iTween.MoveTo(coinLeft.gameObject, iTween.Hash("position", coinLeftDefaultPos, "time", 0.75f, "easetype", iTween.EaseType.easeOutBack, "islocal", true)));
        AddTween(iTween.MoveTo(coinRight.gameObject, iTween.Hash("position", coinRightDefaultPos, "time", 0.75f, "easetype", iTween.EaseType.easeOutBack, "islocal", true)));
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Coins are parked at the centre so the next OnEnable moves them out to their rest
        // positions.
        coinLeft.transform.localPosition = Vector3.zero;
        coinRight.transform.localPosition = Vector3.zero;
    }

    protected override void OnStartBackAnimation()
    {
        AddTween(iTween.MoveTo(coinLeft.gameObject, iTween.Hash("position", Vector3.zero, "time", 0.75f, "easetype", iTween.EaseType.easeInBack, "islocal", true)));
        AddTween(iTween.MoveTo(coinRight.gameObject, iTween.Hash("position", Vector3.zero, "time", 0.75f, "easetype", iTween.EaseType.easeInBack, "islocal", true)));
    }

    public void EatCoin(int coinType)
    {
        // The first coin after an idle period resets the count and timer and registers CoinUpdate;
        // later coins inside the window only add to the count.
        if (!coinProcessing)
        {
            coinCount = 0;
            coinTimer = 0;
            coinProcessing = true;
            UnityTaskManager.Instance.AddRepetableTask(CoinUpdate);
        }
        coinCount++;

        // Matching entries are queued at once; COIN_GLORY is left to CoinUpdate. An entry with ANY
        // matches only when 0 is passed in.
        coinAnnouncments.ForEach(coin =>
        {
            if ((int)coin.coinType == coinType)
            {
                if (coin.announcmentType != CoinAnnouncmentType.COIN_GLORY)
                {
                    CreateAnnouncment(coin.announcmentType);
                }
            }
        });
    }

    private bool CoinUpdate()
    {
        if (coinProcessing)
        {
            coinTimer += Time.deltaTime;
            // Suppose COIN_GLORY has count 5 and time 3. Five coins eaten within 3s of the first
            // queue COIN_GLORY once and close the window. Otherwise the window closes once
            // coinTimer reaches 3, and the next coin starts a new count.
            if (coinCount >= coinGloryAnnouncment.count)
            {
                CreateAnnouncment(coinGloryAnnouncment.announcmentType);
                coinProcessing = false;
            }
            else
            {
                coinProcessing = coinTimer < coinGloryAnnouncment.time;
            }
        }

        return coinProcessing;
    }

    public override void ForceStopAnnouncment()
    {
        base.ForceStopAnnouncment();
        // Closing the window makes the next EatCoin start a fresh count.
        coinProcessing = false;
    }
}
