using System.Collections.Generic;
using BranoVex.Util.TaskManager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BranoVex.CustomScrollview
{
    public abstract class ACustomScrollview<TItem, TData> : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
        where TItem : MonoBehaviour, ICustomScrollviewItem
    {
        private const float DECELERATION_RATE = 0.135f;
        private const float MIN_VELOCITY = 10f;

        public GameObject grid;
        public TItem prefab;

        protected List<TItem> list;

        private Vector2 velocity;
        private bool dragging;
        private RepeatableTask inertiaTask;

        protected virtual void Awake()
        {
            list = new List<TItem>();
        }

        protected abstract void RegisterEvents(TItem item);

        protected abstract void UpdateGrid(TData[] arr);

        protected abstract void UpdateItem(TItem item, TData data);

        protected abstract void OnInertiaForceUpdated(Vector2 moveInPixel);

        protected abstract void OnInertiaForceComplete();

        public abstract void Reposition();

        public abstract void SelectItem(int idx);

        public abstract void SelectItemById(int id);

        public abstract void SelectNextItem();

        public abstract void SelectPrevItem();

        public void UpdateScrollviewItems(TData[] arr)
        {
            UpdateGrid(arr);
            for (int i = 0; i < list.Count && i < arr.Length; i++)
            {
                UpdateItem(list[i], arr[i]);
            }
        }

        public virtual void SetActive(bool flag)
        {
            gameObject.SetActive(flag);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            StopInertiaForce();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (!dragging)
            {
                OnInertiaForceComplete();
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            StopInertiaForce();
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            velocity = eventData.delta * (1f / Mathf.Max(Time.deltaTime, 0.001f));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            inertiaTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdateInertiaForce);
        }

        protected virtual bool UpdateInertiaForce()
        {
            velocity *= Mathf.Pow(DECELERATION_RATE, Time.deltaTime);
            if (velocity.magnitude < MIN_VELOCITY)
            {
                velocity = Vector2.zero;
                inertiaTask = null;
                OnInertiaForceComplete();
                return false;
            }
            OnInertiaForceUpdated(velocity * Time.deltaTime);
            return true;
        }

        protected virtual void StopInertiaForce()
        {
            if (inertiaTask != null)
            {
                inertiaTask.Cancel();
                inertiaTask = null;
            }
            velocity = Vector2.zero;
        }
    }
}
