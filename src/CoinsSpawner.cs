/*
 * Spawns, updates and removes CoinController objects through the pool base class, keyed by coin
 * id. Spawning names each coin, places it at its start point at depth DepthZ, scales it from its
 * radius and activates it. Per-frame server data goes to the matching coin only if that frame is
 * newer than the last one applied to it. Eaten and removed coins go back to the pool through
 * Disable.
 */
using EatMe.Pool;
using System.Collections.Generic;
using EatMe.Scripts.Util;
using Calleza.Packets;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using BranoVex.Audio;
using BranoVex.Network;
using BranoVex.Util;
using BranoVex.InAppPurchase;
using EatMe.Character;
using Debug = UnityEngine.Debug;

public class CoinsSpawner : PoolSpawner<CoinController, CoinData>
{
    public static CoinsSpawner GetInstance()
    {
        return Instance as CoinsSpawner;
    }

    public void SpawnExistingCoins(CoinData[] coins)
    {
        foreach (var coin in coins)
        {
            // Duplicate ids are only logged; every coin in the array is still passed to
            // SpawnItems.
            if (GetItem(coin.CoinId))
            {
                Debug.LogError("Spawning coin: " + coin.CoinId + " already exists!");
            }
        }
        SpawnItems(coins).ForEach(delegate(CoinController coin)
        {
            coin.gameObject.name = "Coin_" + coin.CoinData.CoinId;
            coin.transform.position = new Vector3(coin.CoinData.StartPosition.X, coin.CoinData.StartPosition.Y, CoinController.DepthZ);
            // Scale is 1.2 × radius on every axis, e.g. radius 2 gives 2.4.
            coin.transform.localScale = 1.2f * coin.CoinData.radius * Vector3.one;
            coin.gameObject.SetActive(true);
        });
    }

    public void SpawnNewCoins(CoinData[] coins)
    {
        SpawnExistingCoins(coins);
    }

    public void UpdateCoinFrameData(long frame, IEnumerable<CoinData> coinsData)
    {
        foreach (var coin in coinsData)
        {
            var coinController = GetItem(coin.CoinId);

            // Drops unknown ids and stale or repeated frames: a coin already at frame 10 ignores
            // another frame 10 update.
            if (coinController != null && coinController.processedAtFrame < frame)
            {
                coinController.processedAtFrame = frame;
                // The start point is passed as a Vector2 and widened to a Vector3 with z 0; the
                // end point becomes a Vector2.
                coinController.UpdatePosition(new Vector2(coin.StartPosition.X, coin.StartPosition.Y), new Vector3(coin.EndPosition.X, coin.EndPosition.Y), new Vector2(coin.Velocity.X, coin.Velocity.Y));
            }
        }
    }

    public void CoinEaten(long CoinId)
    {
        var currEatenCoin = GetItem(CoinId);
        if (currEatenCoin != null)
        {
            // BeEaten hides the art and calls back into RemoveCoin(CoinController), which returns
            // the coin to the pool.
            currEatenCoin.BeEaten();
        }
    }

    public void RemoveCoin(CoinController coin)
    {
        this.Disable(coin);
    }

    public void RemoveCoin(long CoinId)
    {
        this.Disable(this.GetItem(CoinId));
    }

    public void RemoveAllCoins(bool forceCleanup)
    {
        this.DisableAllItems(forceCleanup);
    }

    public CoinController GetCoin(long CoinId)
    {
        return GetItem(CoinId);
    }
}
