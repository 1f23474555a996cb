/*
 * Manages popups in two ways: a queue of IPopupController instances shown one at a time, and
 * prefab-backed popups loaded from Resources by type name and cached per type. The queue depends
 * on controllers reporting back: OnPopupShown records the first shown popup as active, and
 * OnPopupHide clears it and either shows the next queued popup or raises OnAllPopupClosed.
 * ShowQueuePopup defers while loading, a game-over state or the quest-complete popup is present,
 * by subscribing a one-shot callback to the matching finish or close event and retrying. A flag
 * makes the can't-connect question take precedence over the disconnect popup.
 */
using System;
using System.Collections.Generic;
using EatMe.Achievement;
using EatMe.Analytics;
using EatMe.GameOver;
using EatMe.Lobby;
using EatMe.Mission;
using EatMe.PingPong;
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.Trophy;
using EatMe.UI.Leaderboard;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using Calleza.Enums;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Popup
{

    public class PopupManager : MonoSingleton<PopupManager>
    {                
        private const string RESOURCE_PATH = "Popup/";

        private Dictionary<Type, GameObject> popupServices = new Dictionary<Type, GameObject>();

        private Queue<IPopupController> popupsToShow = new Queue<IPopupController>();
        
        public event Action OnAllPopupClosed;

        /// <summary>
        /// Set only through OnPopupShown and cleared only by OnPopupHide for the same controller;
        /// while it is set, no queued popup is shown.
        /// </summary>
        private IPopupController activePopup;

        /// <summary>
        /// True while the can't-connect question is open; ShowDisconnectionPopup does nothing
        /// during that time.
        /// </summary>
        private bool isCantConnectPopupShowing = false;

        public bool HasAnyPopupShowing
        {
            get
            {
                return activePopup != null;
            }
        }

        public void OnPopupShown(IPopupController controller)
        {
            // A popup shown while another is active is not tracked, so hiding it does not advance
            // the queue.
            if (activePopup == null)
            {
                activePopup = controller;
            }
        }

        private void ShowQueuePopup()
        {
            // The queue resumes from OnPopupHide once the active popup closes.
            if (activePopup != null)
                return;
            
            if (LoadingController.Instance.isLoading)
            {
                // The delegate is declared before it is assigned so the lambda can unsubscribe
                // itself, making it fire once; the retry re-runs every check, so a blocker that
                // appears after loading defers the queue again.
                Action callback = null;
                callback = () =>
                {
                    LoadingController.Instance.OnLoadingFinishedEvent -= callback;
                    ShowQueuePopup();
                };

                LoadingController.Instance.OnLoadingFinishedEvent += callback;
            }
            else if (GameOverController.Instance.IsShowing || ServiceGameOver.Instance.HasDeathMatchEndPacket)
            {
                Action callback = null;
                callback = () =>
                {
                    GameOverController.Instance.OnClosedGameOverEvent -= callback;
                    ShowQueuePopup();
                };

                GameOverController.Instance.OnClosedGameOverEvent += callback;
            }
            else if (PopupController<QuestCompletePopupController>.Instance.isVisible)
            {
                Action callback = null;
                callback = () =>
                {
                    PopupController<QuestCompletePopupController>.Instance.OnQuestCompletePopupClosed -= callback;
                    ShowQueuePopup();
                };

                PopupController<QuestCompletePopupController>.Instance.OnQuestCompletePopupClosed += callback;
            }
            else if (popupsToShow.Count > 0)
            {
                // Only one popup is taken per call; the next is taken only after OnPopupHide
                // clears the active popup.
                popupsToShow.Dequeue().Show();
            }
        }

        public void QueueOpenPopup(IPopupController controller)
        {
            // Controllers already showing or already queued are rejected with a log message only.
            if (!controller.isPopupShown)
            {
                if (!popupsToShow.Contains(controller))
                {
                    popupsToShow.Enqueue(controller);
                    ShowQueuePopup();
                }
                else
                {
                    Debug.LogFormat("QueueOpenPopup - duplicated popup try to queue and show : {0}", controller);
                }
            }
            else
            {
                Debug.LogFormat("QueueOpenPopup - failed to queue and show because it is showing : {0}", controller);
            }
        }

        public void OnPopupHide(IPopupController controller)
        {
            // Hides of popups other than the active one are ignored.
            if (activePopup == controller)
            {
                activePopup = null;
                // OnAllPopupClosed fires only when the queue is empty; if popups are still queued,
                // the event is not raised, even when ShowQueuePopup defers them.
                if (popupsToShow.Count > 0)
                {
                    ShowQueuePopup();
                }
                else
                {
                    if (OnAllPopupClosed != null)
                    {
                        OnAllPopupClosed();
                    }
                }
            }
        }

        public void Close<T>() where T : IPopupController
        {
            // Only popups created through Open are cached here; closing any other type does
            // nothing.
            if (popupServices.ContainsKey(typeof(T)))
            {
                var popup = popupServices[typeof(T)];
                popup.GetComponent<T>().Hide();
            }
        }

        public void Open<T>() where T: IPopupController
        {
            // Counted before a possible load; for example, with 3 children, a first Open makes the
            // new instance the 4th child and then sets its index to 4.
            var currentPopupCount = this.transform.childCount;

            if (popupServices.ContainsKey(typeof(T)) == false)
            {
                this.LoadFromResource<T>();
            }
            else
            {
                this.LoadFromDictionary<T>();
            }

            popupServices[typeof(T)].transform.SetSiblingIndex(currentPopupCount + 1);
        }

        private void LoadFromResource<T>()
        {
            // The prefab must sit under a Resources folder at Popup/ with the same name as the
            // type, for example Popup/SomePopup for a type named SomePopup.
            var prefab = Resources.Load(RESOURCE_PATH + typeof(T).Name) as GameObject;
            var instance = Instantiate(prefab);
            instance.transform.SetParent(this.transform);
            instance.transform.SetSiblingIndex(this.transform.childCount);

            var rectTransform = instance.GetComponent<RectTransform>();
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one; ;
            // Zero sizeDelta and anchoredPosition make the rect match its anchors exactly, so with
            // stretch anchors the popup fills the manager.
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;

            // Only reached when the type is not yet cached, so Add never meets a duplicate key
            // here.
            this.popupServices.Add(typeof(T), instance);
        }

        private void LoadFromDictionary<T>()
        {
            var popup = popupServices[typeof(T)];
            popup.transform.SetSiblingIndex(this.transform.childCount);
        }

        public void HideDisconnectionPopup()
        {
            PopupController<DisconnectPopupController>.Instance.Hide();
        }

        public void ShowDisconnectionPopup()
        {
            if (isCantConnectPopupShowing == true)
            {
                Debug.Log("#auth Cant connect popup is visible, not showing disconnect popup");
                return;
            }

            ShowDisconnectPopupForcefully();
        }

        public void ShowCantConnectPopup(string msg)
        {
            // The flag is set before the disconnect popup is hidden, so a disconnect request
            // arriving meanwhile is suppressed rather than reopening it.
            isCantConnectPopupShowing = true;

            PopupController<DisconnectPopupController>.Instance.Hide();
            PopupController<GenericPopupController>.Instance.ShowQuestion(LanguageManager.Instance.GetTextValue("GenericPopup_CantConnectTitle"), msg,
                                                                          LanguageManager.Instance.GetTextValue("Button_Retry"),
                                                                          LanguageManager.Instance.GetTextValue("Button_Quit"),
                                                                          () =>
            {
                // Retry clears the flag first, otherwise the following ShowDisconnectionPopup call
                // would be blocked by it.
                isCantConnectPopupShowing = false;
                ShowDisconnectionPopup();
                PingPongService.Instance.lastSentPingTime = DateTime.Now;
                LoginService.Instance.Login();
            }, () =>
            {
                isCantConnectPopupShowing = false;
                Application.Quit();
            });
        }

        public void HideCantConnectPopup()
        {
            // The flag check means the shared generic popup is hidden only while this manager has
            // the can't-connect question open.
            if (isCantConnectPopupShowing == true)
            {
                PopupController<GenericPopupController>.Instance.Hide();
                isCantConnectPopupShowing = false;
            }
        }

        private void ShowDisconnectPopupForcefully()
        {
            // The popup opens only when it is not already visible and the server reports no
            // connection; the log text covers both failing cases.
            if (!PopupController<DisconnectPopupController>.Instance.isVisible && !Server.INSTANCE.IsConnected())
            {
                PopupController<DisconnectPopupController>.Instance.Show();
            }
            else
            {
                Debug.Log("Can't show disconnection popup because still connected!");
            }
        }
	}
}
