/*
 * Lays out a fixed ring of 14 fish set cards on a horizontal ellipse and rotates it through a
 * single angle. Drags and inertia add to that angle, while selection snaps it with a short tween.
 * Each Reposition places every card from the angle, reorders draw order by depth, scales cards by
 * distance from the middle, and takes the frontmost card as the center. When the center changes,
 * the neighbouring cards are relabelled with wrapped fish ids. Events report the center item id
 * and the end of each snap tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BranoVex.CustomScrollview;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishCollection
{
    public class FishSetScrollview : ACustomScrollview<FishSetView, FishSet>
    {
        /// <summary>
        /// Number of fish ids the ring cycles through; the ring itself holds MAX_OBJECT cards.
        /// </summary>
        private const int MAX_SHOWING_OBJ = 7;
        private static int MAX_OBJECT { get { return 14; } }
        /// <summary>
        /// 360 / 14, so about 25.71 degrees between neighbouring cards.
        /// </summary>
        private static float DEGREE_PER_OBJECT { get { return MAX_DEGREE/MAX_OBJECT; } }
        /// <summary>
        /// A card at -90 degrees has cos 0 and sin -1. It therefore sits at x 0 with the lowest z,
        /// which makes it the frontmost, centered card.
        /// </summary>
        private const int START_ANGLE = -90;
        private const float MAX_DEGREE = 360f;

        public event Action<int> OnCenterItemUpdatedEvent;
        public event Action OnCenterItemMoveTweenCompletedEvent;

        /// <summary>
        /// A copy of list ordered by depth for drawing; list keeps the fixed ring order that angles
        /// and indices use.
        /// </summary>
        List<FishSetView> sortRender;

        RectTransform rectTransform;

        float cellWidth;

        Vector3 radius;
        /// <summary>
        /// Ring rotation in degrees, kept within (-360, 360) by ApplyAngleUpdate.
        /// </summary>
        float angle = 0;

        float ANGLE_PER_PIXAL
        {
            // A drag across the full width turns the ring 180 degrees. For example, with a width
            // of 720 pixels, 4 pixels of drag equal 1 degree.
            get { return 180/rectTransform.rect.width;}
        }

        float minScale = .84f;
        float maxScale = 1.2f;

        public Transform myGrid { get { return grid.transform; }}

        int prevCenterItemIndex = -1;
        int centerItemIndex = -1;

        FishSetView centerFishSetView;

        public int CenterItemIndex { get { return centerItemIndex; }}
        /// <summary>
        /// Valid only after Reposition has picked a center card.
        /// </summary>
        public int CenterItemId { get { return centerFishSetView.ItemId; }}
        public FishSetView CenterFishSetView { get { return centerFishSetView; }}

        bool inited;
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The horizontal and depth radius is half the free width, so a card at x = ±radius still
        /// fits inside the rect. radius.y stays 0, which keeps every card at y 0. Setting inited
        /// lets UpdateItemScale run, since it divides by radius.x.
        /// </summary>
        protected void Start()
        {
            rectTransform = transform as RectTransform;
            cellWidth = ((prefab.transform) as RectTransform).rect.width;

            radius.x = radius.z = (rectTransform.rect.width - cellWidth)/2;

            inited = true;
            Debug.LogFormat("{0} | {1} | {2}",rectTransform.rect.width,cellWidth,radius.x);
        }

        protected override void RegisterEvents (FishSetView item)
        {
        }

        protected override void UpdateGrid (FishSet[] arr)
        {
        }

        protected override void UpdateItem (FishSetView item, FishSet data)
        {
        }

        protected override void OnInertiaForceUpdated (Vector2 moveInPixel)
        {
            MoveScrollview(moveInPixel.x);
        }

        /// <summary>
        /// When the fling stops, the ring snaps to the card currently in front.
        /// </summary>
        protected override void OnInertiaForceComplete()
        {
            Debug.Log("OnInertiaForceComplete");
            SelectItem(CenterItemIndex);
        }

        /// <summary>
        /// Stopping all coroutines also cancels any running snap tween.
        /// </summary>
        protected override void StopInertiaForce ()
        {
            base.StopInertiaForce();
            StopAllCoroutines();
        }




        /// <summary>
        /// Includes inactive children. Reposition indexes list from 0 to 13, so the grid must hold
        /// at least MAX_OBJECT cards.
        /// </summary>
        public void InitScrollview()
        {
            list = grid.GetComponentsInChildren<FishSetView>(true).ToList();
            sortRender = list.ToList();
            Reposition();
        }

        /// <summary>
        /// Orders cards from highest z (back) to lowest z (front) and sets sibling indices to
        /// match, so nearer cards draw on top. The last entry is therefore the front card.
        /// </summary>
        void SortRenderSiblingIndex()
        {
            sortRender.Sort( (FishSetView a,FishSetView b) => b.transform.localPosition.z.CompareTo(a.transform.localPosition.z));

            for ( int i = 0 ; i < sortRender.Count ; i ++)
            {
                sortRender[i].transform.SetSiblingIndex(i);
                UpdateItemScale(sortRender[i].transform);
            }
        }

        /// <summary>
        /// Collects 2*size cards in ring order, from center - size up to center + size - 1.
        /// Negative remainders are wrapped; for example, with center 1 and size 4, index -3 becomes
        /// 11.
        /// </summary>
        List<FishSetView> GetRangeByCenter(int size)
        {
            int min = CenterItemIndex - size;
            int max = CenterItemIndex + size;
            int index = min;
            List<FishSetView> sortList = new List<FishSetView>();
            for (int i = min ; i < max; i ++)
            {
                index = i % list.Count;
                if (index < 0)
                {
                    index = list.Count + index;
                }
                sortList.Add(list[index]);
            }
            return sortList;
        }


        List<FishSetView> GetRangeSortByX(bool isShowing)
        {
            List<FishSetView> returnVal = sortRender.GetRange((isShowing)?MAX_SHOWING_OBJ:0,MAX_SHOWING_OBJ);
            returnVal.Sort( (FishSetView a,FishSetView b) => a.transform.localPosition.x.CompareTo(b.transform.localPosition.x));
            return returnVal;
        }

        /// <summary>
        /// Hides the five farthest cards, the first five in back-to-front order, and shows the
        /// other nine.
        /// </summary>
        void UpdateFishSetViewAlpha()
        {
            for ( int i = 0; i < sortRender.Count; i++)
            {
                sortRender[i].Alpha = (i < MAX_SHOWING_OBJ - 2) ? 0 : 1;
            }
        }

        /// <summary>
        /// The center card sits at position 4 of the 8 gathered cards. Each card gets the center id
        /// shifted by its offset and wrapped into 0..6. With center id 2, the ids run 5, 6, 0, 1,
        /// 2, 3, 4, 5.
        /// </summary>
        void UpdateShowingFishSetViewByCenter()
        {
            List<FishSetView> itemList = GetRangeByCenter(4);
            int centerIndex = itemList.IndexOf(centerFishSetView);
            int centerId = centerFishSetView.ItemId;
            int indexGap = 0;
            int idGap = 0;
            for ( int i = 0 ; i < itemList.Count; i++)
            {
                indexGap = i - centerIndex;
                idGap = centerId + indexGap;
                itemList[i].RequestUpdateFishSetById(GetFishId(idGap));
            }
        }

        /// <summary>
        /// Maps |x| / radius to a size between minScale and maxScale. A card at x 0 gets 1.2, and a
        /// card at the edge gets 0.84.
        /// </summary>
        void UpdateItemScale(Transform item)
        {
            if (inited)
            {
                float scale = 1 - Mathf.Abs(item.localPosition.x/radius.x);
                item.localScale = Vector3.one * Mathf.Lerp(minScale,maxScale,scale);
            }
        }

        /// <summary>
        /// Updates the select buttons and neighbour ids only when the front card changes, and
        /// ignores cards with a negative ItemId. The center event fires on every reposition while
        /// the front card is valid.
        /// </summary>
        void UpdateQueueObject()
        {
            prevCenterItemIndex = CenterItemIndex;
            centerFishSetView = sortRender.Last();
            centerItemIndex = list.IndexOf(centerFishSetView);

            if (centerFishSetView.ItemId >= 0)
            {
                if (prevCenterItemIndex != CenterItemIndex)
                {
                    if (prevCenterItemIndex >= 0)
                        list[prevCenterItemIndex].UpdateSelectButtonVisible(false);
                    centerFishSetView.UpdateSelectButtonVisible(true);
                    UpdateShowingFishSetViewByCenter();
                }

                if (OnCenterItemUpdatedEvent != null)
                {
                    OnCenterItemUpdatedEvent(centerFishSetView.ItemId);
                }
            }
        }

        void ApplyAngleUpdate (float newAngle)
        {
            // C# remainder keeps the sign, so -400 becomes -40.
            angle = newAngle%MAX_DEGREE;
            Reposition();
        }

        /// <summary>
        /// Card i sits at START_ANGLE + angle + i * 25.71 degrees. The order of steps matters:
        /// depth sorting must come first, because both the center pick and the alpha pass read
        /// sortRender.
        /// </summary>
        public override void Reposition ()
        {
            Vector3 newPos = Vector3.zero;
            for ( int i = 0 ; i < MAX_OBJECT; i ++)
            {
                newPos.x = radius.x * Mathf.Cos((START_ANGLE + angle + i*DEGREE_PER_OBJECT) * Mathf.Deg2Rad);
                newPos.y = radius.y * Mathf.Sin((START_ANGLE + angle + i*DEGREE_PER_OBJECT) * Mathf.Deg2Rad);
                newPos.z = radius.z * Mathf.Sin((START_ANGLE + angle + i*DEGREE_PER_OBJECT) * Mathf.Deg2Rad);


                list[i].transform.localPosition = newPos;
            }
            SortRenderSiblingIndex();
            UpdateQueueObject();
            UpdateFishSetViewAlpha();
        }

        /// <summary>
        /// Picks the frontmost card that already shows fishId. If no card shows it, the farthest
        /// card is relabelled to fishId and used instead, and the ring then rotates to that card.
        /// </summary>
        public override void SelectItemById (int fishId)
        {
            FishSetView item = sortRender.LastOrDefault( FishSetView => (FishSetView.ItemId == fishId));
            if (item == null)
            {
                item = sortRender.First();
                item.RequestUpdateFishSetById(fishId);
            }
            int index = list.IndexOf(item);
            SelectItem(index);
        }

        /// <summary>
        /// Setting angle to -idx * 25.71 brings card idx to the front. Of the three equivalent
        /// angles, the one closest to the current angle is used, so the ring takes the short way
        /// round. For example, from -10 degrees, idx 13 gives -334.29, -694.29 and 25.71, and 25.71
        /// wins.
        /// </summary>
        public override void SelectItem (int idx)
        {
            idx %= MAX_OBJECT;
            if (idx < 0)
                idx = MAX_OBJECT + idx;

            float newAngle = idx*(-DEGREE_PER_OBJECT);
            float[] angles = new float[]{newAngle,newAngle - MAX_DEGREE,newAngle + MAX_DEGREE};
            int perfectIndex = 0;
            float gap = Mathf.Abs(angle - angles[0]);
            for ( int i = 1 ; i < angles.Length; i++)
            {
                float newGap = Mathf.Abs(angle - angles[i]);
                if (newGap < gap)
                {
                    perfectIndex = i;
                    gap = newGap;
                }
            }


            newAngle = angles[perfectIndex];

            StartCoroutine(StartTweenAngle(angle,newAngle,0.25f));
            Debug.LogFormat("{0} >> {1}, {2}", angle,newAngle, idx);
        }


        /// <summary>
        /// Eases the angle over `time` seconds, then sets the exact target so the end angle is not
        /// left slightly off.
        /// </summary>
        IEnumerator StartTweenAngle (float angleFrom, float angleTo,float time)
        {
            tweenTimer = 0;
            while (tweenTimer < time)
            {
                tweenTimer += Time.deltaTime;
                ApplyAngleUpdate(iTween.easeOutExpo(angleFrom,angleTo, tweenTimer / time));
                yield return null;
            }
            ApplyAngleUpdate(angleTo);
            OnTweenAngleComplete();
        }

        void OnTweenAngleComplete ()
        {
            Debug.Log("OnTweenAngleComplete");
            if (OnCenterItemMoveTweenCompletedEvent != null)
            {
                OnCenterItemMoveTweenCompletedEvent();
            }
        }

        float tweenTimer;
        /// <summary>
        /// Deactivating the view stops inertia and any running tween.
        /// </summary>
        public override void SetActive (bool flag)
        {
            if (!flag)
            {
                StopInertiaForce();
            }
            base.SetActive(flag);
        }

        public override void SelectNextItem ()
        {
            SelectItem(CenterItemIndex + 1);
        }

        public override void SelectPrevItem ()
        {
            SelectItem(CenterItemIndex - 1);
        }

        public override void OnBeginDrag (PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag (PointerEventData eventData)
        {
            base.OnDrag(eventData);
            MoveScrollview(eventData.delta.x);
        }

        public override void OnEndDrag (PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }

        public override void OnPointerUp (PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
        }
        public override void OnPointerDown (PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
        }

        protected override bool UpdateInertiaForce ()
        {
            return base.UpdateInertiaForce();
        }


        /// <summary>
        /// Wraps any id into 0..6; for example, -2 becomes 5 and 9 becomes 2.
        /// </summary>
        int GetFishId (int id)
        {
            id %= MAX_SHOWING_OBJ;
            if (id < 0)
                id = (MAX_SHOWING_OBJ + id);
            return id;
        }

        void MoveScrollview (float pixel)
        {
            angle += pixel * ANGLE_PER_PIXAL ;
            ApplyAngleUpdate(angle);
        }
    }
}
