/*
 * Animates a share frame button between hidden and shown poses stored as RectTransform snapshots,
 * and exposes the video and image share clicks as events. Clicking the frame turns on a blocking
 * image and tweens to the shown pose. When that move finishes, the share sub-buttons appear.
 * Closing tweens back and hides the block and sub-buttons at once, and the completion callback
 * then clears both flags. Callers supply the preview texture and whether the video button is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
	public class SharePanelView : MonoBehaviour
	{
		[System.Serializable]
		public struct RectTransformData
		{
			public Vector2 anchorMin;
			public Vector2 anchorMax;
			public Vector3 anchoredPosition3D;
			public Vector3 localEulerAngles;
			public Vector3 localScale;
		}

		public RectTransformData hideTransform;
		public RectTransformData showTransform;

		public Button frameBtn;
		public GameObject buttonPanel;

		public Button shareVideoBtn;
		public Button shareImageBtn;

		public Button closeBtn;

		public Text shareVideoText;
		public Text shareImageText;
		public Text shareText;

		public RawImage shareImage;

		public Image block;

		public AspectRatioFitter ratioFitter;

		public event System.Action OnShareVideoClickedEvent;
		public event System.Action OnShareImageClickedEvent;
		RectTransform frameRectTransform;

		bool isShowingShareInfo;
		bool isHidingShareInfo;

		void Awake()
		{
			frameRectTransform = frameBtn.transform as RectTransform;

			frameBtn.onClick.AddListener (OnRequestShowShareInfo);
			closeBtn.onClick.AddListener(OnRequestCloseShareInfo);
			shareVideoBtn.onClick.AddListener(OnShareVideoClicked);
			shareImageBtn.onClick.AddListener(OnShareImageClicked);

			shareVideoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_ShareVideo");		
			shareImageText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_ShareImage");
			shareText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Share").ToUpper();

			// The float cast avoids integer division. A 1920x1080 screen gives about 1.78, where
			// integer division would give 1.
			ratioFitter.aspectRatio = (float)Screen.width / Screen.height;

			BlockEnable(false);
			UpdateSubButtonVisible(false);

			// Anchors are set before the position because anchoredPosition is measured relative to
			// them.
			ChangeAnchor(hideTransform);
			frameRectTransform.anchoredPosition3D = hideTransform.anchoredPosition3D;
			frameBtn.transform.localEulerAngles = hideTransform.localEulerAngles;
			frameBtn.transform.localScale = hideTransform.localScale;
		}

		void OnRequestShowShareInfo()
		{
			// This flag blocks a second show request until a hide has fully completed.
			if (isShowingShareInfo == false)
			{
				isShowingShareInfo = true;
				BlockEnable(true);
				Move(showTransform);
			}
		}

		void OnRequestCloseShareInfo()
		{
			if (isShowingShareInfo)
			{
				// This flag lets OnMoveCompleted tell a finished hide from a finished show.
				isHidingShareInfo = true;
				Move(hideTransform);
				BlockEnable(false);
				UpdateSubButtonVisible(false);
			}
		}

		void BlockEnable(bool enable)
		{
			block.enabled = enable;
			block.raycastTarget = enable;
		}

		/// <summary>
		/// localPosition is saved and restored around the anchor change. Only the anchors move, so
		/// the frame does not jump before the tween moves it to the target anchoredPosition.
		/// </summary>
		void ChangeAnchor(RectTransformData data)
		{
			Vector3 pos = frameBtn.transform.localPosition;
			frameRectTransform.anchorMin = data.anchorMin;
			frameRectTransform.anchorMax = data.anchorMax;
			frameBtn.transform.localPosition = pos;
		}

		void Move(RectTransformData data)
		{
			ChangeAnchor(data);
			// Only the position tween carries oncomplete, so OnMoveCompleted fires once per Move.
			// Scale and rotation run alongside it without callbacks.
			iTween.MoveTo(frameBtn.gameObject, iTween.Hash(
				"islocal", true,
				"position", data.anchoredPosition3D,
				"oncomplete", new System.Action(OnMoveCompleted)));
			iTween.ScaleTo(frameBtn.gameObject, iTween.Hash("scale", data.localScale));
			iTween.RotateTo(frameBtn.gameObject, iTween.Hash("rotation", data.localEulerAngles));
		}

		void OnShareVideoClicked()
		{
			if(OnShareVideoClickedEvent != null)
			{
				OnShareVideoClickedEvent();
			}
		}

		void OnShareImageClicked()
		{
			if(OnShareImageClickedEvent != null)
			{
				OnShareImageClickedEvent();
			}
		}

		/// <summary>
		/// After a hide, both flags reset so the frame can be opened again. After a show, the
		/// sub-buttons are revealed.
		/// </summary>
		void OnMoveCompleted()
		{
			if(isHidingShareInfo)
			{
				isHidingShareInfo = false;
				isShowingShareInfo = false;
			}
			else
			{
				UpdateSubButtonVisible(true);
			}
		}

		void UpdateSubButtonVisible(bool isVisible)
		{
			buttonPanel.SetActive(isVisible);
			closeBtn.gameObject.SetActive(isVisible);
			// The sub-buttons and the Share label are always shown opposite each other.
			shareText.gameObject.SetActive(!isVisible);
		}

		public void UpdateImage(Texture2D tex)
		{
			shareImage.texture = tex;
		}

		public void UpdateShareButton(bool isVideoReady)
		{
			shareVideoBtn.gameObject.SetActive(isVideoReady);
		}
	}
}
