/*
 * Stores the selected fish and first and last login times in PlayerPrefs. They are read once at
 * Start and written whenever the launcher reports a pause. Because loading happens before this
 * session's first save, lastLoginDate holds the time of the previous session's last pause.
 */
using BranoVex.Util;
using System;
using UnityEngine;
using EatMe.Character;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;

namespace EatMe.GameData{
	
	public class SavedDataService : Singleton<SavedDataService>
	{
        protected override void OnInitialized()
		{
			base.OnInitialized();

			MonoSingleton<EatMeGameLauncher>.Instance.OnApplicationPausedEvent += OnApplicationPause;
		}

		void Start()
		{
			LoadSavedData();
		}

        void OnApplicationPause(bool paused)
		{
			// Saves only on pausing; resuming writes nothing.
			if(paused)
			{
				SaveGameData();
			}
		}

		void SaveGameData()
		{
			PlayerPrefs.SetInt(SavedDataNames.SELECTED_FISH.ToString(), (int) GameDataContainer.SelectedFish);
			// The login time is kept as UTC tick count in string form, because PlayerPrefs has no
			// long setter.
			PlayerPrefs.SetString(SavedDataNames.LAST_LOGIN.ToString(), DateTime.UtcNow.Ticks.ToString());
			PlayerPrefs.Save();
		}

		void LoadSavedData()
		{
			// On the first run both timestamps start at now, so the parses below always find a
			// value.
			if(!PlayerPrefs.HasKey(SavedDataNames.FIRST_LOGIN.ToString()))
			{
				PlayerPrefs.SetString(SavedDataNames.FIRST_LOGIN.ToString(), DateTime.UtcNow.Ticks.ToString());
				PlayerPrefs.SetString(SavedDataNames.LAST_LOGIN.ToString(), DateTime.UtcNow.Ticks.ToString());
			}


			// A missing key reads as 0, so a new player gets the FishType whose value is 0.
			GameDataContainer.SelectedFish = (FishType) PlayerPrefs.GetInt(SavedDataNames.SELECTED_FISH.ToString());

			long firstLoginTicks = long.Parse(PlayerPrefs.GetString(SavedDataNames.FIRST_LOGIN.ToString()));
			long lastLoginTicks  = long.Parse(PlayerPrefs.GetString(SavedDataNames.LAST_LOGIN.ToString()));

			GameDataContainer.firstLoginDate = new DateTime(firstLoginTicks);
			GameDataContainer.lastLoginDate  = new DateTime(lastLoginTicks);
		}
	}
}
