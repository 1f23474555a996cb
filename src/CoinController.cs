/*
 * Moves, shows and hides one pooled coin in the fish game. SetData caches world timing and bounds
 * in statics, places the coin at its start point, enables the matching art and subscribes to the
 * local fish's scale updates. Each server frame, UpdatePosition advances the lerp, snaps back if
 * the coin has drifted too far, then aims at a new extrapolated target. Scale updates switch the
 * pop bubble and the trigger collider together. BeEaten hides all art, hands the coin back to
 * CoinsSpawner and unsubscribes.
 */
using System;
using System.Collections.Generic;
using EatMe.Pool;
using Calleza.Packets;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using EatMe.Movement;
using EatMe.Character;
using EatMe.DailyReward;
using EatMe.FriendList;
using EatMe.Tutorial;
using EatMe.UI.Lobby_2_0;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using BranoVex.Audio;
using BranoVex.Network;

public class CoinController : MonoBehaviour, IPoolItem<CoinData>
{
    public const float DepthZ = 5;

    CoinData _coinData;

    private Vector3 destination;
    private float lerpTime = 0;

    /// <summary>
    /// Number of frames the target is pushed ahead along the velocity, and how many frames the lerp
    /// takes to reach it.
    /// </summary>
    const int MAX_EXTRAPOLATION_FRAME_COUNT = 60;
    /// <summary>
    /// Last server frame applied to this coin; CoinsSpawner skips updates whose frame is not
    /// greater than this.
    /// </summary>
    public long processedAtFrame = -1;

    protected Vector3 velocity = Vector3.zero;
    protected Vector3 startPosition = Vector3.zero;
    protected Vector3 endPosition = Vector3.zero;
    protected Vector3 newMovementPosition = Vector3.zero;
    protected Vector3 clientServerPositionDiff = Vector3.zero;

    private Vector3 TargetMovementPosition;
    private Vector3 StartMovementPosition;
    private float startMoveTime;

    public GameObject CoinsParent;
    public Animator BubbleAnimator;
    readonly string BUBBLE_POP_TRIGGER_KEY = "pop";
    readonly string BUBBLE_CANT_POP_TRIGGER_KEY = "cant_pop";
    readonly string BUBBLE_IDLE_STATE_NAME = "idle";

    private float moveStepLength;
    List<CoinArtController> CoinArtControllers;

    /// <summary>
    /// Static, so every coin shares the values set by the most recent SetData call.
    /// </summary>
    private static float frameMoveStepLength;
    private static float worldMaxCoord;

    public event Action OnDestroyed;

    public CoinData CoinData
    {
        get
        {
            return _coinData;
        }
    }

    public long Id
    {
        get
        {
            return CoinData.CoinId;
        }
    }

    public sbyte CoinType
    {
        get 
        {
            return CoinData.CoinType;
        }
    }

    public bool IsTreasureBox
    {
        get
        {
            // Types 4 and 5 count as treasure boxes; other types do not.
            return CoinType == 4 || CoinType == 5;
        }
    }

    private float currentStepPerc;

    float scaleDiff = 1.1f; // Defines how greater fish can be and still be eaten.
    float fishRadius;
    CircleCollider2D _collider;
    bool isListening;

    int playerLayer;
    void Awake()
    {
        playerLayer = LayerMask.NameToLayer("Players");
        CoinArtControllers = new List<CoinArtController>();
        _collider = this.gameObject.GetComponent<CircleCollider2D>();
        // Child i gets coin type i + 1, so the first child under CoinsParent draws type 1;
        // ShowCoin depends on this order.
        for (int i = 0; i < CoinsParent.transform.childCount; ++i)
        {
            var child = CoinsParent.transform.GetChild(i);
            var coinArt = child.gameObject.AddComponent<CoinArtController>();
            coinArt.CoinType = (byte)(i + 1);
            coinArt.SetCoinSpritesEnable(false);
            CoinArtControllers.Add(coinArt);
        }
    }

    public void SetData(CoinData data)
    {

        // FrameDuration is in ms, so 50 gives 0.05 s per frame for the lerp timing.
        frameMoveStepLength = GameDataContainer.WorldData.FrameDuration / 1000.0f; // Convering ms to s
		worldMaxCoord = GameDataContainer.WorldData.WorldWidthAndHeight / 2f;

        _coinData = data;
        SetupStartPosition();

        ShowCoin();
		// Clears any pop or cant_pop trigger left over from this pooled object's previous use;
		// skipped until the Animator is initialized.
		ResetTriggers();
        // Guarded by isListening, so a reused pooled coin is not subscribed twice.
        AddListener();
    }

	private void ResetTriggers()
	{
		if (BubbleAnimator.isInitialized)
		{
			BubbleAnimator.ResetTrigger(BUBBLE_POP_TRIGGER_KEY);
			BubbleAnimator.ResetTrigger(BUBBLE_CANT_POP_TRIGGER_KEY);
		}
	}

    void OnDestory()
    {
        if (OnDestroyed != null)
        {
            OnDestroyed();
        }
    }

    private void SetupStartPosition()
    {
        velocity.x = _coinData.Velocity.X;
        velocity.y = _coinData.Velocity.Y;
        startPosition.x = _coinData.StartPosition.X;
        startPosition.y = _coinData.StartPosition.Y;
        endPosition.x = _coinData.EndPosition.X;
        endPosition.y = _coinData.EndPosition.Y;

        StartMovementPosition = startPosition;
        base.transform.position = startPosition;

        SetTargetMovementPosition(endPosition, velocity);
    }

    void ProcessStepToTargetPosition()
    {
        if (moveStepLength > 0)
        {
            // Fraction of the step elapsed; Vector3.Lerp clamps it to 0..1, so once moveStepLength
            // seconds pass the coin rests on the target.
            currentStepPerc = (Time.time - startMoveTime) / moveStepLength;
            newMovementPosition = Vector3.Lerp(StartMovementPosition,
                                                    TargetMovementPosition,
                                                        currentStepPerc);

            // Positions that are NaN or beyond plus or minus worldMaxCoord are not applied, e.g. a
            // world 200 wide allows only -100..100 on each axis.
            if (!float.IsNaN(newMovementPosition.x) && !float.IsNaN(newMovementPosition.y)
                && Math.Abs(newMovementPosition.x) <= worldMaxCoord && Math.Abs(newMovementPosition.y) <= worldMaxCoord)
            {
                base.transform.position = newMovementPosition;
            }
        }
    }

    public void UpdatePosition(Vector3 startPosition, Vector2 endPosition, Vector3 velocity)
    {
        ProcessStepToTargetPosition();

        // Distance between where the coin is drawn after this step and the server's start point
        // for the new frame.
        clientServerPositionDiff = base.transform.position - startPosition;
        
        // Small drift is kept and smoothed out by the next lerp; more than 3 units apart, the coin
        // jumps to the server position instead.
        if (clientServerPositionDiff.magnitude > 3.0f)
        {
            base.transform.position = startPosition;
        }

        // The next lerp starts from wherever the coin is now drawn, so a corrected coin does not
        // jump.
        StartMovementPosition = base.transform.position;
        SetTargetMovementPosition(endPosition, velocity);
    }

    private void SetTargetMovementPosition(Vector2 position, Vector3 velocity)
    {
        TargetMovementPosition = position;
        startMoveTime = Time.time;

        // A moving coin aims 60 frames ahead: with FrameDuration 50 the target is end + velocity ×
        // 3000 and the lerp lasts 0.05 × 60 = 3 s. A still coin lerps to the end point in one
        // frame, 0.05 s.
        if (velocity.magnitude != 0)
        {
            TargetMovementPosition += (velocity * MAX_EXTRAPOLATION_FRAME_COUNT * GameDataContainer.WorldData.FrameDuration);
            moveStepLength = frameMoveStepLength * MAX_EXTRAPOLATION_FRAME_COUNT;
        }
        else
        {
            moveStepLength = frameMoveStepLength;
        }
    }

    private void ShowCoin()
    {
        if (_coinData != null)
        {
            CoinArtControllers.ForEach(delegate(CoinArtController controller) {
                // Only the art whose CoinType equals this coin's type is enabled; all the others
                // are hidden.
                controller.SetCoinSpritesEnable(controller.CoinType == this.CoinType);
            });
        }
    }

    public void BeEaten()
    {
        CoinArtControllers.ForEach(delegate(CoinArtController controller) {
            controller.SetCoinSpritesEnable(false);
        });
        CoinsSpawner.GetInstance().RemoveCoin(this);
        RemoveListener();
    }

    void AddListener()
    {
        if (!isListening)
        {
            MonoSingleton<CharacterManager>.Instance.OnMyFishScaleUpdate += OnFishSizeUpdate;
            isListening = true;
        }
    }

    void RemoveListener()
    {
        if (isListening)
        {
            MonoSingleton<CharacterManager>.Instance.OnMyFishScaleUpdate -= OnFishSizeUpdate;
            isListening = false;
        }
    }

    private void OnFishSizeUpdate(float fishScale)
    {
        // Bubble shows once the fish is large enough, e.g. radius 2 and a factor of 1.5 need scale
        // 3 or more.
        bool shouldShowBubble = fishScale >= _coinData.radius * GameDataContainer.WorldData.RequiredSizeDifferenceToEatEater;

        if (shouldShowBubble) {
            // The pop trigger fires only from the idle state, so repeated scale updates do not
            // fire it again.
            if (BubbleAnimator.GetCurrentAnimatorStateInfo (0).IsName(BUBBLE_IDLE_STATE_NAME)) {
                BubbleAnimator.SetTrigger (BUBBLE_POP_TRIGGER_KEY);
            }
        }
        else if (!shouldShowBubble) {
            if (BubbleAnimator.GetCurrentAnimatorStateInfo(0).IsName (BUBBLE_POP_TRIGGER_KEY)) {
                BubbleAnimator.Play (BUBBLE_IDLE_STATE_NAME);
            }
        }
            

        // With the bubble shown the collider is off, so OnTriggerEnter2D and its cant_pop reaction
        // only happen while the fish is still too small.
        _collider.enabled = !shouldShowBubble;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // If other is a Player then it is a fish
        if (col.gameObject.layer == playerLayer) {
            // The fish's x scale stands in for its radius here.
            fishRadius = col.transform.localScale.x;

            // With coin radius 2 a fish below 2.2 plays cant_pop; 2.2 or more plays nothing.
            if (fishRadius < _coinData.radius * scaleDiff) {
                OnCantEatCoin ();
            }
        }
    }

    void OnCantEatCoin() {
        BubbleAnimator.SetTrigger (BUBBLE_CANT_POP_TRIGGER_KEY);
    }
}
