/*
 * Runs a four-page evolution tutorial as one coroutine chain. Show fills the item grid from the
 * evolution info and starts ShowPage. Each page resets the shared page groups, sets a localized
 * title, and moves or animates the single shared fishIcon with iTween. ShowPage waits for the
 * Page2 and Page3 coroutines to finish, and after each page it pauses before going on. The OK
 * button appears only after the last page, and clicking it raises OnRequestClosePopupEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.Util;
using System;
using EatMe.FishCollection;
using EatMe.UI;
using EatMe.Character;
using EatMe.Config;
using UnityEngine.UI;
using EatMe.GameData;
using SmartLocalization;
using EatMe.Scripts.Util;
using BranoVex.Audio;

namespace EatMe.Tutorial
{
    using Vector2 = UnityEngine.Vector2;
    public class EvolutionTutorialPopupView : MonoBehaviour, IEvolutionTutorialPopupView
    {
        /// <summary>
        /// Raised by OnOkClicked; if nothing has subscribed, the click has no effect.
        /// </summary>
        public event Action OnRequestClosePopupEvent;

        /// <summary>
        /// The page number fills the placeholder, so page 3 looks up the key "EvolutionTutorial_3".
        /// </summary>
        const string TITLE_FORMAT = "EvolutionTutorial_{0}";

        const float FORCE_BREAK_DURUTION = 0.5f;
        /// <summary>
        /// This is the longest a player waits after the forced pause, so the gap between pages runs
        /// from 0.5 to 3.0 seconds.
        /// </summary>
        const float SKIPABLE_BREAK_DURATION = 2.5f;

        public Text TitleText;

        public Transform fishIconPos1;
        public Transform fishIconPos2;
        public Transform fishIconPos3;
        public FishIcon fishIcon;

        public GameObject Page2_EqualEvolution;
        public RectTransform Page2_Equal;
        public RectTransform Page2_Items;

        public RectTransform Page3_Food;

        public Button OkBtn;

        /// <summary>
        /// x is the starting x of Page2_Equal's slide-in and y is where it ends.
        /// </summary>
        public Vector2 EqualPosXFromTo;
        /// <summary>
        /// x is the starting x of Page2_Items' slide-in and y is where it ends.
        /// </summary>
        public Vector2 ItemsPosXFromTo;

        public EvolutionTutorialItemGridView itemGrid;

        void Awake()
        {
            OkBtn.onClick.AddListener(OnOkClicked);
        }

        void OnOkClicked()
        {
            if (OnRequestClosePopupEvent != null)
                OnRequestClosePopupEvent();
        }

        IEnumerator ShowPage()
        {
            // page 1
            Page1();
            // Clicks during this unskippable wait are never seen by TapOrWaitForSecond, because it
            // only checks for a press on frames after it starts.
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
            yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));

            // page 2
            yield return StartCoroutine(Page2());
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
            yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));

            yield return StartCoroutine(Page3());
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
            yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));

            Page4();
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);           
            yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));

            ShowOKButton(true);
        }

        /// <summary>
        /// Ends on the first frame the left mouse button goes down, or once the summed deltaTime
        /// reaches sec. Since deltaTime follows Time.timeScale, the timeout scales with it.
        /// </summary>
        IEnumerator TapOrWaitForSecond(float sec)
        {
            float timer = 0;
            while (timer < sec && !Input.GetMouseButtonDown(0))
            {
                timer += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Hides the OK button and both page-specific groups, so each page shows only what it
        /// enables itself. The fishIcon is not reset here, so every page sets its own fish level
        /// and transform.
        /// </summary>
        void ResetPage()
        {
            ShowOKButton(false);

            Page2_EqualEvolution.SetActive(false);
            Page3_Food.gameObject.SetActive(false);
        }

        void Page1()
        {
            ResetPage();
            UpdateText(1);

            fishIcon.SetFish(FishType.Piranha, 1);

            fishIcon.transform.localPosition = fishIconPos1.localPosition;
            fishIcon.transform.localScale = fishIconPos1.localScale;
        }

        IEnumerator Page2()
        {
            ResetPage();
            UpdateText(2);

            // Puts both groups back at their start x before they are shown, so the slides begin
            // from the same spot every time.
            Page2_Equal.anchoredPosition = new Vector2(EqualPosXFromTo.x, 0);
            Page2_Items.anchoredPosition = new Vector2(ItemsPosXFromTo.x, 0);

            Page2_EqualEvolution.SetActive(true);

            fishIcon.SetFish(FishType.Piranha, 1);

            iTween.MoveTo(fishIcon.gameObject, iTween.Hash("position", fishIconPos2.localPosition, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", fishIconPos2.localScale, "easetype", iTween.EaseType.easeOutBack));

            yield return new WaitForSeconds(1.0f);

            iTween.MoveTo(Page2_Equal.gameObject, iTween.Hash("x", EqualPosXFromTo.y, "islocal", true));

            yield return new WaitForSeconds(0.5f);

            iTween.MoveTo(Page2_Items.gameObject, iTween.Hash("x", ItemsPosXFromTo.y, "islocal", true));

            yield return new WaitForSeconds(0.5f);
        }

        IEnumerator Page3()
        {
            ResetPage();
            UpdateText(3);

            fishIcon.SetFish(FishType.Piranha, 0);

            Page3_Food.gameObject.SetActive(true);
            // Starts the food strip one rect width to the right. The 4-second linear move to minus
            // that width then carries it across two widths.
            Page3_Food.anchoredPosition = new Vector2(Page3_Food.rect.width, 0);

            iTween.MoveTo(fishIcon.gameObject, iTween.Hash("position", fishIconPos3.localPosition, "islocal", true));
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", fishIconPos3.localScale));

            yield return new WaitForSeconds(1.0f);

            iTween.MoveTo(Page3_Food.gameObject, iTween.Hash("x", -Page3_Food.rect.width, "islocal", true, "time", 4, "easetype", iTween.EaseType.linear));

            // Eating starts halfway through the 4-second food slide, while the strip is still
            // moving.
            yield return new WaitForSeconds(2.0f);

            // Four rounds of 0.5 seconds each add 0.25 to every scale axis, 1.0 in total. For
            // example, a scale of 1 from fishIconPos3 grows to 2.
            var count = 0;
            while (count < 4)
            {
                fishIcon.PlayEatAnimation();
                yield return new WaitForSeconds(0.25f);
                fishIcon.transform.localScale += Vector3.one * 0.25f;
                yield return new WaitForSeconds(0.25f);
                count++;
            }

            MonoSingleton<AudioService>.Instance.PlaySound(Sound.Evo1);
            // After growing, the fish plays the evolution animation toward level 1.
            fishIcon.PlayEvoAnimation(1);

            yield return new WaitForSeconds(1.0f);

            // Returns the enlarged icon to the page 1 size and position, where Page4 then shows
            // it.
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", fishIconPos1.localScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
            iTween.MoveTo(fishIcon.gameObject, iTween.Hash("position", fishIconPos1.localPosition, "islocal", true));
        }

        void Page4()
        {
            ResetPage();
            UpdateText(4);

            // Changes only the fish level. The icon keeps the position and scale left by Page3's
            // final tweens.
            fishIcon.SetFish(FishType.Piranha, 1);
        }

        void UpdateText(int page_id)
        {
            TitleText.text = LanguageManager.Instance.GetTextValue(string.Format(TITLE_FORMAT, page_id));
        }

        void ShowOKButton(bool show)
        {
            OkBtn.gameObject.SetActive(show);
        }

        public void Show(SM_FISH_EVOLUTION_INFO evo)
        {
            // Fills the grid before the page sequence starts, so the grid holds this evolution's
            // item status by the time page 2 shows.
            itemGrid.UpdateItems(evo.ItemsRequiredStatus);
            StartCoroutine(ShowPage());
        }
    }
}
