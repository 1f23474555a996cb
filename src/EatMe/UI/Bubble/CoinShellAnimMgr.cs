using System.Collections;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe.UI.Bubble
{
	// Flies a handful of coin or shell icons from the middle of the screen to the top-bar counter that just grew.
	public class CoinShellAnimMgr : MonoSingleton<CoinShellAnimMgr>
	{
		private const int ICON_COUNT = 5;
		private const float FLY_TIME = 0.6f;
		private const float ICON_INTERVAL = 0.08f;

		public GameObject coinPrefab;
		public GameObject shellPrefab;

		public void StartCoins(Transform target)
		{
			StartCoroutine(Fly(coinPrefab, target));
		}

		public void StartShells(Transform target)
		{
			StartCoroutine(Fly(shellPrefab, target));
		}

		private IEnumerator Fly(GameObject prefab, Transform target)
		{
			for (int i = 0; i < ICON_COUNT; i++)
			{
				GameObject icon = Instantiate(prefab);
				icon.transform.SetParent(transform, false);
				icon.transform.localPosition = Vector3.zero;
				icon.SetActive(true);
				iTween.MoveTo(icon, iTween.Hash("position", target.position, "time", FLY_TIME, "easetype", iTween.EaseType.easeInOutBack));
				StartCoroutine(DestroyAfterFlight(icon));
				yield return new WaitForSeconds(ICON_INTERVAL);
			}
		}

		private IEnumerator DestroyAfterFlight(GameObject icon)
		{
			yield return new WaitForSeconds(FLY_TIME);
			Destroy(icon);
		}
	}
}
