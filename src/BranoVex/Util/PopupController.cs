using System;
using System.Collections;
using EatMe.Popup;
using UnityEngine;

namespace BranoVex.Util
{
	public abstract class PopupController<T> : MonoBehaviour, IPopupController where T : PopupController<T>
	{
		private static T instance;

		public event Action OnDisabled;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					PopupManager manager = MonoSingleton<PopupManager>.Instance;
					manager.Open<T>();
					if (instance == null)
					{
						instance = manager.GetComponentInChildren<T>(true);
					}
				}
				return instance;
			}
		}

		public bool isPopupShown { get; private set; }

		public bool isVisible
		{
			get { return isPopupShown; }
		}

		// A popup's objects wake and start as the prefab loads, so its views are ready by the first Show; one not shown by
		// then hides once they all have started.
		protected virtual void Awake()
		{
			instance = (T)this;
		}

		protected virtual IEnumerator Start()
		{
			yield return null;
			if (!isPopupShown)
			{
				gameObject.SetActive(false);
			}
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
			isPopupShown = true;
			MonoSingleton<PopupManager>.Instance.OnPopupShown(this);
		}

		public virtual void Hide()
		{
			bool wasShown = isPopupShown;
			isPopupShown = false;
			gameObject.SetActive(false);
			MonoSingleton<PopupManager>.Instance.OnPopupHide(this);
			if (wasShown && OnDisabled != null)
			{
				OnDisabled();
			}
		}

		public void QueueShow()
		{
			MonoSingleton<PopupManager>.Instance.QueueOpenPopup(this);
		}

		public virtual void Disable()
		{
			Hide();
		}
	}
}
