/*
 * Shows one fish model at a time in the UI. Each fish type's lobby prefab is created as a child
 * the first time it is needed and kept per type, so switching back reuses it. SetFish must run
 * before the animation, skin and color methods, because they all act through the
 * UICharacterController taken from the current fish. Graying works through an
 * HSVRangeShaderController that is added on first use. Playing an evolution starts the
 * controller's evolution animation, then applies the new stage after a fixed delay.
 */
using System.Collections.Generic;
using UnityEngine;
using BranoVex.Util;
using BranoVex;
using EatMe.Character;
using System.Collections;

public class FishIcon : MonoBehaviour {

    protected Dictionary<FishType, GameObject> fishs;
    protected GameObject currentFish;
    protected FishType fishType;

    protected UICharacterController UICharacterController;
    protected Animator animator;

    protected HSVRangeShaderController HSVRange;

    public GameObject Fish { get { return currentFish; } }

    public int FishId { get { return (int)fishType; } }

    protected bool playAnimation = true;

    public void PlayAnimation(bool flag) {
        playAnimation = flag;
        if (animator != null) {
            animator.enabled = flag;
        }
    }

    public void PlayEatAnimation() {
        UICharacterController.PlayEatAnimation();
    }

    public void PlayEvoAnimation(sbyte evoId) {
        UICharacterController.PlayEvoAnimation();
        StartCoroutine(StartEvoAnimation(evoId));
    }

    public void SetGray(bool flag) {
        InitHSVRange();
        // Setting gray drops saturation to -1 and value to -0.1; clearing it resets both to 0.
        HSVRange.SetSaturation(flag ? -1 : 0);
        HSVRange.SetValue(flag ? -0.1f : 0);
    }

    public void SetFish(FishType fish, sbyte evolution, int skinId = 0) {
        // A new fish is swapped in only when none is shown or the type differs; the same type just
        // gets its evolution and skin updated.
        if (currentFish == null || fish != fishType) {
            if (currentFish != null) {
                currentFish.SetActive(false);
            }
            currentFish = GetFish(fish);
            currentFish.SetActive(true);
            fishType = fish;

            UICharacterController = currentFish.GetComponent<UICharacterController>();
        }
        UICharacterController.SetEvolution(evolution, skinId, false);
    }

    public void SetSkin(int skinId) {
        UICharacterController.SetSkinId(skinId);
    }

    public void SetColor(Color color)
    {
        UICharacterController.SetColor(color);
    }

    public void PlayEatingAnimation() {
        UICharacterController.PlayEatAnimation();
    }

    protected void OnMaterialUpdated(Material material) {

    }

    protected GameObject GetFish(FishType fish) {
        if (fishs == null) {
            fishs = new Dictionary<FishType, GameObject>();
        }

        GameObject prefab = null;
        // Each type is instantiated once under this object; later calls return the cached
        // instance.
        if (!fishs.TryGetValue(fish, out prefab)) {
            prefab = GameObjectUtil.InstantiatePrefabInChildren(
                gameObject,
                Singleton<ResourcesService>.Instance.GetLobbyFishPrefab(fish, 0)
            );
            fishs.Add(fish, prefab);
        }
        return prefab;
    }

    protected void InitHSVRange() {
        if (HSVRange == null)
        {
            HSVRange = gameObject.AddComponent<HSVRangeShaderController>();
            HSVRange.OnMaterialUpdatedEvent += OnMaterialUpdated;
        }
        HSVRange.Init();
    }

    protected IEnumerator StartEvoAnimation(sbyte evoId) {
        // The evolution stage is applied 1.13 seconds after the controller's evolution animation
        // starts.
        yield return new WaitForSeconds(1.13f);
        UICharacterController.SetEvolution(evoId, -1, true);
    }
}
