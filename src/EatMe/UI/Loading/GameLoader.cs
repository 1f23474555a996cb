/*
 * Starts the client into either the tutorial or the main game scene, and can separately load the
 * game world's camera and environment prefabs. Each load runs in a coroutine guarded by flags that
 * stop it from starting twice. GameLoaded is set before the scene finishes, so any later LoadGame
 * call opens the lobby instead.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Game;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Util;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = BranoVex.Util.Debug;

namespace EatMe.UI.Loading
{
    public class GameLoader : MonoSingleton<GameLoader>
    {
        public bool GameWorldLoaded;
        public bool GameLoaded;

        private bool loadingGameWorld;

        private void Start()
        {
            if (Singleton<TutorialStateService>.Instance.IsTutorialCompleted == false)
            {
                LoadTutorial();
                Debug.Log("Loading tutorial");
            }
            else
            {
                LoadGame();
            }
        }

        public void LoadGameWorld()
        {
            // loadingGameWorld blocks a second coroutine while one is running, and GameWorldLoaded
            // blocks it after completion.
            if ((loadingGameWorld == false) && (GameWorldLoaded == false))
            {
                loadingGameWorld = true;
                StartCoroutine(LoadGameWorldTask());
            }
        }

        IEnumerator LoadGameWorldTask()
        {
            ResourceRequest rr = Resources.LoadAsync("Views/Game/Main Camera");
            yield return rr;
            // The camera is instantiated before the environment load begins, and GameWorldLoaded
            // turns true only after both exist.
            Instantiate(rr.asset);

            rr = Resources.LoadAsync("Views/Game/Env3.0");
            yield return rr;
            Instantiate<Object>(rr.asset);

            GameWorldLoaded = true;
        }

        public void LoadGame()
        {
            if (GameLoaded == false)
            {
                GameLoaded = true;
                Singleton<LoadingController>.Instance.StartLoading();
                StartCoroutine(LoadGameTask());
            }
            else
            {
                Singleton<LobbyService>.Instance.OnRequestShowLobby();
            }
        }

        public void LoadTutorial()
        {
            Singleton<TutorialStateService>.Instance.LoadTutorial();
        }

        IEnumerator LoadGameTask()
        {
            //call Game Scene
            var op = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
            // With activation held back, Unity stops progress at 0.9 once the scene is loaded, so
            // the loop waits for that point and then releases activation.
            op.allowSceneActivation = false;
            while (op.progress < 0.9f)
                yield return 0;
            op.allowSceneActivation = true;
            while (!op.isDone)
                yield return 0;
            // Gives the newly activated scene one more frame end before GameController is looked
            // up and disabled.
            yield return new WaitForEndOfFrame();

            Singleton<GameController>.Instance.Disable();

            //send packet to server for indicate that tutorial reward is taken
            Server.INSTANCE.SendPacket(new CM_TUTORIAL_REWARD());
        }
    }
}
