/*
 * Drives the fish set info view. It listens for the view's requests, passes them to the collection
 * service, popups or announcements, and then redraws the view for the affected evolution. Show
 * binds a fish set by moving the OnUpdated subscription from the previous set, starts a repeating
 * task that polls for a claimable evolution, and runs the lobby tutorial from the stored state.
 * OnActionDone advances the tutorial, reusing one controller for callouts and one for every other
 * action type. Hide cancels the polling task and raises OnRequestClose.
 */
using System;

using SmartLocalization;

using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.UI.Bubble;
using EatMe.UI.Announcements;

using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Character;
using EatMe.Popup;
using EatMe.Scripts.Util;

using EatMe.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using BranoVex;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishBowl
{
	public class FishSetInfoController : Controller<IFishSetInfoView>
	{
		/// <summary>
		/// Null until the first Show. Most handlers dereference it without a check, so they depend
		/// on Show having run.
		/// </summary>
		FishSet fishSetSet;

		/// <summary>
		/// The handle is kept so Show and Hide can cancel the poll before restarting or closing.
		/// </summary>
		RepeatableTask readyToClaimTask;

		LobbyTutorialState lobbyTutorialState;
		/// <summary>
		/// One controller per action kind, created lazily and reused across steps.
		/// </summary>
		LobbyTutorialActionController callout, tutorial;
		LobbyTutorialAction tutorialAction;

		public event Action OnRequestClose;

		public FishSetInfoController(IFishSetInfoView view)
		{
			View = view;

			// Registered once here, so repeated calls to Show never add duplicate view handlers.
			RegisterCallbacks();
		}

		public override void Initialize()
		{

		}

		void RegisterCallbacks()
		{
			View.OnClickSkin += (skinId) => {
				// Reads fishSetSet at click time, so it acts on whichever set is currently shown.
				Singleton<FishCollectionService>.Instance.SelectSkin(fishSetSet.FishId, skinId);
			};

			View.OnRequestClose += Hide;
			View.OnRequestStartBreedingEvent += RequestStartBreeding;
			View.OnRequestSpeedupBreedingEvent += RequestSpeedupBreeding;
			View.OnRequestCollectEvent += RequestCollect;
			View.OnSelectFishModelEvent += RequestSelectFishModel;
			View.OnBonusClickedEvent += RequestOpenBonusPopup;
			View.OnStatiticClickedEvent += RequestOpenStatiticPopup;
		}

		internal void Hide()
		{
			// OnRequestClose is raised only once Show has created the polling task.
			if (readyToClaimTask != null)
			{
				readyToClaimTask.Cancel();

				if (OnRequestClose != null)
					OnRequestClose ();
			}
		}

		void RequestStartBreeding(sbyte evolutionId)
		{
			Singleton<FishCollectionService>.Instance.StartBreeding(fishSetSet.FishId, evolutionId);
			View.UpdateFishSetInfo(fishSetSet, evolutionId);
		}

		public void Show(FishSet fishSetSet, int selectedEvolution)
		{
			// reset event listener of the current fish set.
			if (this.fishSetSet != null)
			{
				// Detaches from the previous set so its updates stop redrawing the view after a
				// switch.
				this.fishSetSet.OnUpdated -= OnFishUpdated;
			}

			this.fishSetSet = fishSetSet;
			this.fishSetSet.OnUpdated += OnFishUpdated;

			// Show popup
			if (readyToClaimTask != null)
				readyToClaimTask.Cancel();
			// Cancelling first ensures only one poll runs per shown set. The 1000 is the interval
			// passed to the task manager.
			readyToClaimTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(CheckClaimEvolutionLoop, 1000);
			UpdateView(selectedEvolution);

			lobbyTutorialState = Singleton<TutorialStateService>.Instance.currentLobbyTutorialState;
			LobbyTutorial();
		}

		public void ShowCustomizeTooltip(bool flag)
		{
		}

		void OnFishUpdated()
		{
			Debug.Log("=== FishSetInfoController OnFishUpdated ===");
			UpdateView(View.SelectedEvolutionId);
		}

		void UpdateView(int selectedEvolution)
		{
			Debug.LogFormat("=== UpdateView {0} ===", selectedEvolution);

			View.UpdateFishSetInfo(fishSetSet, selectedEvolution);
		}

		bool CheckClaimEvolutionLoop()
		{
			// Returns false once a claimable evolution is found and the view has switched to it,
			// and true while none is.
			if (fishSetSet.HasClaimableEvolution(out sbyte evolutionId))
			{
				View.UpdateFishSetInfo(fishSetSet, evolutionId);
				return false;
			}

			return true;
		}

		void RequestCollect(sbyte evolutionId)
		{
			Singleton<FishCollectionService>.Instance.ClaimEvolution(fishSetSet.FishId, evolutionId);

			MonoSingleton<PopupManager>.Instance.Open<EvoCollectedPopupController>();
			// Opens the collected popup, then fills it with the fish, the evolution and the set's
			// active skin.
			PopupController<EvoCollectedPopupController>.Instance.Show(fishSetSet.FishId, evolutionId, fishSetSet.ActiveSkinId);

			// refresh UI
			View.UpdateFishSetInfo(fishSetSet, evolutionId);
		}

		void RequestSpeedupBreeding(sbyte evolutionId)
		{
			if (fishSetSet != null)
			{
				// The same remainingTime snapshot both prices the speedup and is sent to
				// SpeedupBreeding, so the cost and the action agree.
				long remainingTime = fishSetSet.GetEvolutionInfo(evolutionId).TimeRemainingMs;
				int cost = Singleton<FishCollectionService>.Instance.GetCostToSpeedupBreeding(remainingTime);
				if (Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(cost))
				{
					Singleton<FishCollectionService>.Instance.SpeedupBreeding(fishSetSet.FishId, evolutionId, remainingTime);

					if (View != null)
					{
						View.UpdateFishSetInfo(fishSetSet, evolutionId);
					}
					else
					{
						Debug.LogWarning("RequestSpeedupBreeding - Try to UpdateFishSetInfo but View is NULL for somereason");
					}
				}
				else
				{
					// When the player lacks diamonds, the not-enough-currency popup opens and
					// breeding is left unchanged.
					PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(CurrencyType.DIAMOND, BranoVex.InAppPurchase.AcquireItemSource.NOT_ENOUGH_FISHBOWL_OPEN_NOW);
				}
			}
			else 
			{
				Debug.LogWarning("RequestSpeedupBreeding but fishSet is NULL for somereason");	
			}
		}


		void RequestSelectFishModel(sbyte evolutionId)
		{
			if (fishSetSet.GetEvolutionInfo(evolutionId).HasFoundAnyParts())
			{
				// Calls Show again, which rebinds the set, restarts the poll and reruns the
				// tutorial for the chosen evolution.
				Show(fishSetSet, evolutionId);
			}
			else
			{
				Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.EVOLUTION_NOT_OWNED);
			}
		}

		void RequestOpenBonusPopup()
		{
			PopupController<BonusPopupController>.Instance.ShowBonusPopup(fishSetSet.GetBonuses());
		}

		void RequestOpenStatiticPopup()
		{
			PopupController<FishInfoPopupController>.Instance.ShowFishInfoPopup(fishSetSet);
		}

		#region TUTORIAL

		void LobbyTutorial()
		{
			switch (lobbyTutorialState)
			{
				case LobbyTutorialState.COMPLETED_INTRO_BUY_SKIN_QUEST:
				case LobbyTutorialState.TAP_CUSTOMIZE:
					// COMPLETED_INTRO_BUY_SKIN_QUEST is treated as TAP_CUSTOMIZE. States not
					// listed show nothing.
					lobbyTutorialState = LobbyTutorialState.TAP_CUSTOMIZE;
					ShowLobbyTutorial(View.GetLobbyTutorialAction(LobbyTutorialState.TAP_CUSTOMIZE));
					break;

				case LobbyTutorialState.INTRO_FISH_SKIN:
				case LobbyTutorialState.TAP_SKIN_ICON:
					ShowLobbyTutorial(View.GetLobbyTutorialAction(lobbyTutorialState));
					break;
			}
		}

		void ShowLobbyTutorial(LobbyTutorialAction action)
		{
			tutorialAction = action;
			// A null action is still stored but displays nothing.
			if (action != null)
			{
				if (action.actionType == LobbyTutorialActionType.CALLOUT)
				{
					callout = ShowLobbyTutorial(callout);
				}
				else
				{
					tutorial = ShowLobbyTutorial(tutorial);
				}
			}
		}

		LobbyTutorialActionController ShowLobbyTutorial(LobbyTutorialActionController controller)
		{
			if (controller == null)
			{
				
				// Subscribing only when the controller is created keeps OnActionDone from firing
				// twice per step.
				controller = new LobbyTutorialActionController(tutorialAction);
				controller.OnActionDoneEvent += OnActionDone;
			}

			controller.Show(tutorialAction, null);
			return controller;
		}

		void OnActionDone()
		{
			switch (lobbyTutorialState)
			{
				case LobbyTutorialState.TAP_CUSTOMIZE:
				case LobbyTutorialState.INTRO_FISH_SKIN:
					// Assumes the next enum value is the following tutorial step, then shows it.
					lobbyTutorialState++;
					LobbyTutorial();
					break;

				case LobbyTutorialState.TAP_SKIN_ICON:
					// The last step reports completion to the service instead of advancing the
					// local state.
					Singleton<TutorialStateService>.Instance.FinishCustomizeSkinTutorial();
					break;
			}
		}

		#endregion
	}
}
