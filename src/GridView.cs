/*
 * Base for grids that reuse a pool of instantiated prefab items to show an array of data.
 * UpdateGrid cancels any running refresh and starts a coroutine on the shared UnityTaskManager.
 * The coroutine walks max(pool size, data length) slots, activating and filling those with data
 * through UpdateItem and deactivating the extra pooled items. New items are instantiated under
 * grid only when the pool is too small, and GridView never removes any. When a batch's work
 * exceeds Time.fixedDeltaTime the coroutine waits a frame, and OnUpdateGridCompleted runs after
 * the last slot.
 */
using System.Collections.Generic;
using System.Collections;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using System.Diagnostics;

public abstract class GridView<T, U> : MonoBehaviour where T : MonoBehaviour
{
    public GameObject grid;
    public T prefab;
    protected List<T> list = new List<T>();

    private Coroutine updateGridCoroutine;

    protected abstract void UpdateItem(T item, U data);

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Called with i rising from 0, so a new item is created only when i equals list.Count;
    /// RegisterEvents runs once per created item.
    /// </summary>
    protected T GetItem(int i)
    {
        if (i < list.Count)
        {
            return list[i];
        }
        else
        {
            var item = GameObjectUtil.InstantiatePrefabInChildren<T>(grid, prefab);
            RegisterEvents(item);
            list.Add(item);
            return item;
        }
    }

    protected virtual void UpdateGrid(U[] arr)
    {
        if (updateGridCoroutine != null)
        {
            // StopAllCoroutines stops coroutines on this behaviour, but the grid coroutine runs on
            // the task manager, so it is stopped there explicitly.
            StopAllCoroutines();
            MonoSingleton<UnityTaskManager>.Instance.StopCoroutine(updateGridCoroutine);
            updateGridCoroutine = null;
        }

        updateGridCoroutine = MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(StartUpdateGrid(arr));
    }

    IEnumerator StartUpdateGrid(U[] arr)
    {
        Stopwatch watch = new Stopwatch();
        // For example, 10 pooled items and 4 data entries visit 10 slots: 4 filled and 6 hidden.
        int max = Mathf.Max(list.Count, arr.Length);
        int startIdx = 0;

        for (int i = 0; i < max; ++i)
        {
            // The stopwatch keeps accumulating until it is reset, so the time limit applies to a
            // whole batch of items, not to each one.
            watch.Start();

            var hasItem = (i < arr.Length);
            var item = GetItem(i);
            SetItemActive(item, hasItem);

            if (hasItem)
            {
                UpdateItem(item, arr[i]);
            }

            watch.Stop();

            // With Unity's default fixed step of 0.02 s, a batch gets about 20 ms before the
            // coroutine yields.
            if (watch.Elapsed.TotalSeconds > Time.fixedDeltaTime)
            {
                UnityEngine.Debug.LogFormat("Grid View update item {0}~{1} was taking too much time ({2}ms), wait for next frame and continue update.", startIdx, i,
                    watch.Elapsed.TotalMilliseconds);
                watch.Reset();
                // No yield follows the last slot, so completion runs in the same frame; startIdx
                // marks where the next batch starts, for the logs.
                if (i + 1 < max)
                {
                    yield return null;
                    startIdx = i + 1;
                }
            }
        }

        if (startIdx > 0)
        {
            // The elapsed value covers only the work since the last reset.
            UnityEngine.Debug.LogFormat("Grid View updated rest of items {0}-{1} in {2}ms", startIdx, max - 1, watch.Elapsed.TotalMilliseconds);
        }

        // Cleared before the callback, so an UpdateGrid call from OnUpdateGridCompleted starts a
        // new pass without trying to stop this one.
        updateGridCoroutine = null;
        OnUpdateGridCompleted();

        yield return null;
    }

    protected virtual void OnUpdateGridCompleted()
    {
    }

    protected virtual void RegisterEvents(T item)
    {

    }

    /// <summary>
    /// By default this toggles the whole GameObject; override it to hide items some other way.
    /// </summary>
    protected virtual void SetItemActive(T item, bool flag)
    {
        item.gameObject.SetActive(flag);
    }
}
