using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Bubble
{
    // A speech bubble with a text, the guide fish and an OK button, placed at a BubbleMsgViewData or a given transform.
    public class BubbleMsgController
    {
        private readonly GameObject bubble;
        private readonly Text text;
        private readonly GameObject fish;
        private readonly Button okButton;

        public event Action OnOkButtonClicked;

        public BubbleMsgController()
        {
            bubble = new GameObject("BubbleMsg", typeof(RectTransform));
            text = CreateChild("BubbleText").AddComponent<Text>();
            fish = CreateChild("BubbleFish");
            okButton = CreateChild("Ok").AddComponent<Button>();
            okButton.onClick.AddListener(() =>
            {
                if (OnOkButtonClicked != null)
                    OnOkButtonClicked();
            });
            SetFishAndButtonVisible(false);
        }

        public BubbleMsgController(BubbleMsgViewData data) : this()
        {
            Init(data);
        }

        private GameObject CreateChild(string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(bubble.transform, false);
            return child;
        }

        public void Init(BubbleMsgViewData data)
        {
            SetFishAndButtonVisible(data.ShowFish);
            SetPointingTransform(data.transform);
        }

        public void SetParent(Transform parent)
        {
            bubble.transform.SetParent(parent, false);
        }

        public void BringToFront()
        {
            bubble.transform.SetAsLastSibling();
        }

        public void SetText(string msg)
        {
            text.text = msg;
        }

        public void SetFishAndButtonVisible(bool visible)
        {
            fish.SetActive(visible);
            okButton.gameObject.SetActive(visible);
        }

        public void SetPointingTransform(Transform target)
        {
            if (target != null)
                bubble.transform.position = target.position;
        }

        public void SetLocalPosition(Vector3 position)
        {
            bubble.transform.localPosition = position;
        }

        public void Show(bool flag)
        {
            bubble.SetActive(flag);
        }
    }
}
