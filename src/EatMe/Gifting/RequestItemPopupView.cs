/*
 * Shows a grid of requestable items with a close button and re-raises their clicks to its owner.
 * UpdateItems passes the status array to the base grid. The UpdateItem override fills an ItemView
 * from its status, and RegisterEvents forwards that view's request click to OnRequestItemEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System;
using Calleza.Enums;
using EatMe.FishCollection;

namespace EatMe.Gifting 
{
    public class RequestItemPopupView : GridView<ItemView, ItemRequiredStatus>, IView
    {
        public event Action<short> OnRequestItemEvent;
        public event Action OnRequestCloseEvent;
        public Button closeButton;

        protected override void Awake()
        {
            base.Awake();
            closeButton.onClick.AddListener(OnCloseClicked);
        }

        void OnCloseClicked()
        {
            // Raises the event only when something has subscribed, so a click with no listener
            // does nothing.
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        }

        void OnRequestItem(short itemId)
        {
            if (OnRequestItemEvent != null)
            {
                OnRequestItemEvent(itemId);
            }
        }

        protected override void UpdateItem(ItemView item, ItemRequiredStatus data)
        {
            item.SetItemData(data);
        }

        protected override void RegisterEvents(ItemView item)
        {
            // Every registered ItemView reports through the same handler, which passes the item's
            // id on unchanged.
            item.OnRequestItem += OnRequestItem;
        }

        public void UpdateItems(ItemRequiredStatus[] items)
        {
            UpdateGrid(items);
        }
    }
}
