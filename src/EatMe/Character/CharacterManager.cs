/*
 * Keeps every fish on the field as a CharacterController in one list, spawning, updating and
 * removing them from server data keyed by eater id. Dead fish stay in the list marked not alive
 * and are reused by fish type while the list holds at most ten entries; lookups only see alive
 * ones. The local player's fish is tracked in MyCharacterController, which the camera follows, and
 * changes to it on splits, eats and death drive camera, audio, crown and achievement updates.
 * RefreshCharacterLayers sorts the list and assigns sorting layers, so each spawn batch ends by
 * calling it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.CameraSystem;
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.Layering;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using EatMe.UI.Leaderboard;
using EatMe.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Util;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Character
{
    public class CharacterManager : MonoSingleton<CharacterManager>
    {
        /// <summary>
        /// PlayerPrefs key read by MyPlayerOwnerId; nothing in this class writes it.
        /// </summary>
        public const string MyPlayerOwnerIdKey = "MyPlayerOwnerId";

        /// <summary>
        /// Handle of the running danger-music coroutine, kept so UpdateBigFishDangerStates can stop
        /// it before starting another.
        /// </summary>
        private Coroutine bigFishDanger;

        /// <summary>
        /// Raised with the largest target scale among the local player's alive fish whenever one of
        /// them gets a new food count.
        /// </summary>
        public event Action<float> OnMyFishScaleUpdate;

        /// <summary>
        /// Holds alive and dead characters alike; dead ones (IsAlive false) form the reuse pool, so
        /// every lookup filters on IsAlive.
        /// </summary>
        private readonly List<CharacterController> myCharacters = new List<CharacterController>();
        public CharacterController MyCharacterController { get; private set; }

        public string MyPlayerOwnerId
        {
            get { return PlayerPrefs.GetString(MyPlayerOwnerIdKey); }
        }

        /// <summary>
        /// Owner ids crowned by the last leaderboard packet, so the next packet can clear crowns of
        /// players who dropped out of it.
        /// </summary>
        private List<long> Top4CharactersId;

        public FishObject[] Fishes;
        public Sprite[] Crowns;
        /// <summary>
        /// Copy of Fishes made in Awake; GetFishObject searches it and falls back to its first
        /// entry.
        /// </summary>
        private List<FishObject> activeFishes;
        /// <summary>
        /// Eater id of the local player's main fish: set when another split takes over after the
        /// main fish is eaten, and -1 after death; MyCharacterDoesNotExists compares against it.
        /// </summary>
        public long MyMainEaterId = 0;

        /// <summary>
        /// Fishes must already be set when Awake runs, since ToList on a null array throws.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            MyCharacterController = null;

            activeFishes = Fishes.ToList();
            Top4CharactersId = new List<long>();
        }

        /// <summary>
        /// Creates or refreshes one character per eater entry. An alive character with the same
        /// eater id and fish type is left alone; one with the same id but another fish type is
        /// removed and replaced. Replacements come from the dead pool by fish type, else a new
        /// instance of the prefab is added to the list.
        /// </summary>
        public void SpawnEaters(EaterData[] eaterDatas, Action onComplete = null, Transform parent = null)
        {
            foreach (var eaterData in eaterDatas)
            {
                var character =
                    myCharacters.Find(
                        delegate(CharacterController character) { return character.EaterId == eaterData.EaterId && character.IsAlive; });

                if (character != null && character.FishId == eaterData.FishId)
                {

                    Debug.Log("Trying to spawn a eater id:" + eaterData.EaterId + 
                        " exists! " +
                        "ActiveSelf: " + character.gameObject.activeSelf + " ActiveHeirarchy: " +  character.gameObject.activeInHierarchy + 
                        "Character fish id : "+character.FishId+ " Eater fish id : "+eaterData.FishId, character.gameObject);
                    continue;
                }

                if (character != null)
                {
                    Debug.Log("Trying to spawn a eater id:" + eaterData.EaterId +
                         " exists! " +
                         "ActiveSelf: " + character.gameObject.activeSelf + " ActiveHeirarchy: " + character.gameObject.activeInHierarchy +
                         "Character fish id : " + character.FishId + " Eater fish id : " + eaterData.FishId, character.gameObject);
                    RemoveCharacter(character);
                    character = null;
                }

                if (character == null)
                {
                    character = GetPooledCharacter(eaterData.FishId);

                    if (character == null)
                    {
                        character = Instantiate(GetFishObject((FishType)eaterData.FishId));
                        myCharacters.Add(character);
                    }
                }

                // Clears any crown left over from a reused character's earlier life.
                character.SetCrown(null);
                // Without a parent the character is placed under this manager.
                character.transform.SetParent(parent ?? transform);
                character.InitializeCharacter(eaterData);

                // More than one alive fish for this player means the spawn came from a split; the
                // animation plays on the current main fish, not on the new one.
                if (character.IsMyPlayer && GetNumberOfSplits(WorldService.Instance.PlayerId) > 1)
                {
                    AudioService.Instance.PlaySoundFx(Sound.FishSplit, false);
                    MyCharacterController.PlaySplitAnimation();
                }

                // Becomes the local player's main fish only when there is none or the current
                // one's eater id differs from MyMainEaterId.
                if (character.OwnerId == WorldService.Instance.PlayerId && MyCharacterDoesNotExists())
                {
                    MyCharacterController = character;
                    character.gameObject.name = "MyPlayer";
                    Debug.Log("Spawning my character! : (" + character.transform.position.x + "," +
                              character.transform.position.y + ") FishName: " + (FishType)eaterData.FishId + " Id: " +
                              eaterData.EaterId);
                    CameraLookAtMyCharacter();
                }
                // Suffixes are appended; RemoveCharacter resets a pooled character's name to its
                // fish type, so they don't pile up when it is reused.
                character.transform.name = character.transform.name + "_" + eaterData.EaterId;
                
                character.transform.name = character.transform.name + "_" + eaterData.OwnerId;
            }

            // The achievement split count only grows: it is raised to the current number of splits
            // when that is higher.
            if (AchievementService.Instance.splitCount < GetNumberOfSplits(WorldService.Instance.PlayerId))
            {
                AchievementService.Instance.splitCount = GetNumberOfSplits(WorldService.Instance.PlayerId);
                AchievementService.Instance.UpdateSplitCount(GetNumberOfSplits(WorldService.Instance.PlayerId));
            }

            // Runs after every batch, even when every entry was skipped as already present.
            RefreshCharacterLayers();

            if(onComplete != null)
                onComplete();
        }

        /// <summary>
        /// Returns the prefab for a fish type; if the entry found has no character, logs a warning
        /// and uses the first active fish instead, so the spawn still gets a prefab.
        /// </summary>
        private CharacterController GetFishObject(FishType type)
        {
            var fish = activeFishes.FirstOrDefault(controller => controller.fishType == type);
            if (fish.character == null)
            {
                Debug.LogWarning(string.Format("[GetFishObject] Item not found : {0}, return first one instead", type));
                fish = activeFishes[0];
            }

            return fish.character;
        }

        /// <summary>
        /// Makes the alive character with this eater id the local player's fish and points the
        /// camera at it; with no such character MyCharacterController becomes null and an error is
        /// logged.
        /// </summary>
        public void UpdateMyCharacter(long eaterId)
        {
            MyCharacterController = GetCharacterController(eaterId);

            if (MyCharacterController != null)
            {
                MyCharacterController.transform.name = "MyPlayer_" + MyCharacterController.EaterId + "_" +
                                                       MyCharacterController.OwnerId;
                CameraLookAtMyCharacter();
            }
            else
                Debug.LogError("Trying to set my character to " + eaterId + " failed. Fish doesn't exist");
        }

        /// <summary>
        /// Final death handling, run from LaunchDeathLogic: removes the local fish, disables the
        /// GameController (ShowAdsAfterTime does so again), schedules the continue prompt after two
        /// seconds and sets MyMainEaterId to -1.
        /// </summary>
        void OnMyPlayerEaten()
        {
            if (MyCharacterController != null && MyCharacterController.OwnerId == WorldService.Instance.PlayerId)
                RemoveCharacter(MyCharacterController);
            StartCoroutine(ShowAdsAfterTime(2f));
            Singleton<GameController>.Instance.Disable();
            MyCharacterController = null;
            MyMainEaterId = -1;
        }

        public void SeaWeedEaten(long characterId)
        {
            var controller = GetCharacterController(characterId);

            if (controller != null)
                controller.EatSeaWeed();
        }

        public void FreedFromSeaWeed(long characterId)
        {
            var controller = GetCharacterController(characterId);

            if (controller != null)
                controller.FreedFromSeaWeed();
        }

        /// <summary>
        /// Applies a server food count; for the local player's fish it then reports the largest
        /// TargetScale across its splits, e.g. splits at 1.2 and 1.8 report 1.8, or the fish's own
        /// scale when it is unsplit.
        /// </summary>
        public void UpdateFoodCount(long characterId, short newFoodCount)
        {
            var controller = GetCharacterController(characterId);

            if (controller != null)
            {
                controller.UpdateFoodCount(newFoodCount);

                if (controller.IsMyPlayer)
                {
                    var targetScale = 0f;
                    if (GetNumberOfSplits(controller.OwnerId) > 1)
                    {
                        targetScale = GetAllSplitCharactersForOwner(controller.OwnerId).ToList().Max(x => x.TargetScale);
                    }
                    else
                    {
                        targetScale = controller.TargetScale;
                    }

                    if (OnMyFishScaleUpdate != null)
                    {
                        OnMyFishScaleUpdate(targetScale);
                    }
                }
            }
        }

        /// <summary>
        /// SplitEater calls this with the default FoodType.None.
        /// </summary>
        public void FoodEaten(long characterId, FoodType foodEaten = FoodType.None)
        {
            var controller = GetCharacterController(characterId);

            if (controller != null)
            {
                controller.EatFood(foodEaten);
            }
        }

        /// <summary>
        /// eaterOwnerId stays 0 when the eater isn't found, so BeEaten gets true unless eater and
        /// eaten share an owner. For the local fish, a newPrimaryEaterId other than -1 names the
        /// split that becomes the main fish; -1 means the player has died.
        /// </summary>
        public void GetEaten(long eatenId, long newPrimaryEaterId, long eaterId)
        {
            var controller = GetCharacterController(eatenId);

            if (controller != null)
            {
                long eaterOwnerId = 0;
                var eater = GetCharacterController(eaterId);

                if (eater != null)
                {
                    eaterOwnerId = eater.OwnerId;
                }
                var playerEatenOwnerId = newPrimaryEaterId;
                controller.BeEaten(controller.OwnerId != eaterOwnerId);
                RemoveCharacter(controller);

                if (controller.IsMyPlayer)
                {
                    if (playerEatenOwnerId != -1)
                    {
                        MyMainEaterId = playerEatenOwnerId;
                        UpdateMyCharacter(playerEatenOwnerId);
                    }
                    else
                    {
                        // Removal and game-over steps run 1.25 seconds later in LaunchDeathLogic;
                        // shake, unfollow and sound happen now.
                        StartCoroutine(LaunchDeathLogic(eater));
                        ControllerCamera.Instance.ShakeCamera(1250f);
                        ControllerCamera.Instance.UnfollowCharacter();
                        AudioService.Instance.PlaySoundFx(Sound.FishBeingEaten, false);
                    }
                }
                else
                {
                    // Only when spectating (no local fish) and the camera was on the eaten fish
                    // does it move to the eater.
                    if (MyCharacterController == null && ControllerCamera.Instance.IsFollowoingCharacter(controller))
                    {
                        ControllerCamera.Instance.FollowCharacter(GetCharacterController(eaterId));
                    }
                }
            }
        }

        /// <summary>
        /// After the delay, ends the local player's life and hands the camera to the eater when one
        /// was found.
        /// </summary>
        private IEnumerator LaunchDeathLogic(CharacterController eater)
        {
            yield return new WaitForSeconds(1.25f);
            OnMyPlayerEaten();
            if (eater != null)
            {
                ControllerCamera.Instance.FollowCharacter(eater);
            }
            else
            {
                Debug.LogWarning("My eater is null");
            }
        }

        /// <summary>
        /// Each packet first gives existing eaters their new food counts and eat effect, then
        /// spawns the new split pieces; SpawnEaters then counts more than one fish for the player
        /// and plays the split effect.
        /// </summary>
        public void SplitEater(IEnumerable<SM_EATER_SPLIT> packets)
        {
            foreach (var newPacket in packets)
            {
                newPacket.updatedEaters.ToList().ForEach(eater =>
                {
                    UpdateFoodCount(eater.EaterId, eater.FoodCount);
                    FoodEaten(eater.EaterId);
                });
                SpawnEaters(newPacket.newEaters);
            }
        }

        /// <summary>
        /// Applies movement only when frame is newer than the character's processedAtFrame, so
        /// repeated or older frames are dropped: a fish processed at frame 10 ignores another
        /// update for 10 and accepts 11.
        /// </summary>
        public void UpdateEaterFrameData(long frame, IEnumerable<EaterMovementUpdateData> eaterUpdateData)
        {
            foreach (var updateData in eaterUpdateData)
            {
                var character = GetCharacterController(updateData.EaterId);

                if (character != null && character.processedAtFrame < frame)
                {
                    character.processedAtFrame = frame;
                    // The end position becomes a Vector3 with z at 0.
                    character.UpdatePosition(new Vector2(updateData.StartPosition.X, updateData.StartPosition.Y), new Vector3(updateData.EndPosition.X, updateData.EndPosition.Y),
                                         new Vector2(updateData.Velocity.X, updateData.Velocity.Y));
                }
            }
        }

        public void RemoveCharacter(long uniqueId)
        {
            var character = GetCharacterController(uniqueId);

            if (character != null)
            {
                RemoveCharacter(character);
            }
        }

        /// <summary>
        /// With more than ten entries in the list, alive or dead, the character is taken out and
        /// destroyed; otherwise it stays as a dead entry renamed to its fish type for
        /// GetPooledCharacter. E.g. with 11 entries the removed fish is destroyed, leaving 10, and
        /// the next removal is pooled.
        /// </summary>
        private void RemoveCharacter(CharacterController controller)
        {
            if (controller != null)
            {
                if (myCharacters.Count > 10)
                {
                    myCharacters.Remove(controller);
                    Destroy(controller.gameObject);
                }
                else
                {
                    controller.IsAlive = false;
                    controller.gameObject.name = ((FishType)controller.FishId).ToString();
                }
            }
        }

        /// <summary>
        /// Returns the first alive character with this eater id, or null; dead pooled entries with
        /// the same id never match.
        /// </summary>
        public CharacterController GetCharacterController(long characterId)
        {
            return myCharacters.Find(
                delegate(CharacterController character) { return character.IsAlive && character.EaterId == characterId; });
        }

        /// <summary>
        /// Works on a copy of the list, in batches of ten or all at once when forced; the local
        /// fish and camera follow are cleared without waiting for the batches to finish.
        /// </summary>
        public void RemoveAllCharacters(bool forceRemove = false)
        {
            StartCoroutine(GameObjectUtil.ExecuteInBatches(myCharacters.ToList(), RemoveCharacter, forceRemove ? Int32.MaxValue : 10, "Characters"));
            MyCharacterController = null;
            ControllerCamera.Instance.UnfollowCharacter();
        }

        /// <summary>
        /// Smallest food count among the owner's alive fish, or 0 when it has none.
        /// </summary>
        public int GetSmallestFoodCountForOwner(long ownerId)
        {
            var characters = GetAllSplitCharactersForOwner(ownerId);
            return characters.Count() > 0 ? characters.Min(character => (character != null ? character.FoodEatenCount : 0)) : 0;
        }

        /// <summary>
        /// Integer division of total by count, e.g. 7 food over 2 fish gives 3; 0 when the owner
        /// has no alive fish.
        /// </summary>
        public int GetAverageFoodEatenCountForOwner(long ownerId)
        {
            var count = GetAllSplitCharactersForOwner(ownerId).Count();
            return count > 0 ? Mathf.FloorToInt(GetTotalFoodEatenCountForOwner(ownerId) / count) : 0;            
        }

        public int GetTotalFoodEatenCountForOwner(long ownerId)
        {
            return myCharacters.Where(character => character != null && character.IsAlive && character.OwnerId == ownerId).Sum(character => character.FoodEatenCount);
        }

        /// <summary>
        /// Lazy query: it is re-evaluated on each enumeration, so callers that need a fixed
        /// snapshot call ToList.
        /// </summary>
        public IEnumerable<CharacterController> GetAllSplitCharactersForOwner(long ownerId)
        {
            return myCharacters.Where(character => character != null && character.IsAlive && character.OwnerId == ownerId);
        }

        public IEnumerable<CharacterController> GetAllCharacters()
        {
            return myCharacters.Where(character => character != null && character.IsAlive);
        }

        /// <summary>
        /// SpawnEaters and UpdateFoodCount treat a count above one as a split player.
        /// </summary>
        public int GetNumberOfSplits(long ownerId)
        {
            return myCharacters.Count(character => character != null && character.IsAlive && character.OwnerId == ownerId);
        }

        /// <summary>
        /// Restarts the danger-music check every 0.75 seconds; any previous loop is stopped first
        /// so only one runs.
        /// </summary>
        public void UpdateBigFishDangerStates()
        {
            if (bigFishDanger != null)
            {
                StopCoroutine(bigFishDanger);
            }

            bigFishDanger = StartCoroutine(UpdateBigFishDangerState(0.75f));
        }

        /// <summary>
        /// While the local fish lives, picks the boss-fight loop when any other player's fish
        /// IsBigFish against one of the local fish and that fish reports it close, else the normal
        /// loop. When the local fish is gone or dead the loop ends and normal music is set.
        /// </summary>
        private IEnumerator UpdateBigFishDangerState(float refreshInterval = 0.5f)
        {
            while (MyCharacterController != null && MyCharacterController.IsAlive)
            {
                var myFishs = GetAllSplitCharactersForOwner(WorldService.Instance.PlayerId).ToList();
                var otherFishs = GetAllCharacters().Where(fish => !fish.IsMyPlayer).ToList();

                var isBigFishClose = otherFishs
                    .Any(bigfish => myFishs.Any(myFish => bigfish.IsBigFish(myFish) && myFish.IsBigFishClose(bigfish)));

                var bgSound = isBigFishClose ? Sound.BGBossFight : Sound.BGNormal;

                // Only switches when the wanted track isn't already playing, so the music isn't
                // restarted on each tick.
                if (!AudioService.Instance.IsBackgroundMusicPlaying(bgSound))
                {
                    AudioService.Instance.ChangeNormalAndDangerBGLoop(bgSound);
                }

                yield return new WaitForSeconds(refreshInterval);
            }

            AudioService.Instance.ChangeNormalAndDangerBGLoop(Sound.BGNormal);
        }

        /// <summary>
        /// Sorts all entries with CharacterController.Compare, finds the first alive one that
        /// CanGetTrapped, and gives each alive character a sorting layer from its position relative
        /// to that one.
        /// </summary>
        public void RefreshCharacterLayers()
        {
            myCharacters.Sort(delegate(CharacterController a, CharacterController b) { return a.Compare(b); });

            var biggerCharacterIndex = myCharacters.FindIndex(character => character != null && character.IsAlive && character.CanGetTrapped());

            for (int i = 0; i < myCharacters.Count; ++i)
            {
                if (myCharacters[i] != null && myCharacters[i].IsAlive)
                {
                    var layer = GetLayerForCharacter(i, biggerCharacterIndex);
                    myCharacters[i].UpdateLayer(layer);
                }
            }
        }

        /// <summary>
        /// Sets the local player's crown from its own position, then clears crowns of previously
        /// listed players missing from this packet, then crowns each listed player by slot. A crown
        /// only shows when the player's points are above zero.
        /// </summary>
        public void UpdateCrowns(SM_WORLD_LEADERBOARD packet)
        {
            //current player
            if (WorldService.Instance.IsPlayerAlive)
            {
                SetCharacterCrown(WorldService.Instance.PlayerId, packet.currentPlayerPosition, packet.currentPlayerPoints > 0);
            }

            //other players
            var cache = Top4CharactersId.ToArray();
            foreach (var id in cache)
            {
                var top = packet.topPlayers.FirstOrDefault(x => x.ownerId == id);
                if (top == null)
                {
                    // The local player's crown was already set from currentPlayerPosition, so it
                    // isn't cleared here.
                    if (id == WorldService.Instance.PlayerId) continue;
                    SetCharacterCrown(id, 0, false);
                }
            }
            Top4CharactersId.Clear();

            for (int i = 0; i < packet.topPlayers.Length; i++)
            {
                var top = packet.topPlayers[i];

                // Entries with owner id 0 and the local player are neither recorded nor crowned
                // here.
                if (top.ownerId != 0 && top.ownerId != WorldService.Instance.PlayerId)
                {
                    Top4CharactersId.Add(top.ownerId);
                    // Rank is the 1-based slot, e.g. topPlayers[0] gets rank 1 and Crowns[0].
                    SetCharacterCrown(top.ownerId, i + 1, top.points > 0);
                }
            }
        }

        /// <summary>
        /// Sets the same crown on every alive fish of the owner, or clears them when hasAteAnyFish
        /// is false or the rank has no sprite.
        /// </summary>
        public void SetCharacterCrown(long player_id, int rank, bool hasAteAnyFish)
        {
            var characters = GetAllSplitCharactersForOwner(player_id).ToList();
            var crownSprite = GetCrownSprite(rank);
            characters.ForEach(fish => fish.SetCrown(hasAteAnyFish ? crownSprite : null));
        }

        /// <summary>
        /// Maps rank 1 to Crowns[0]; rank 0, negative ranks or ranks past the array give null,
        /// which removes the crown.
        /// </summary>
        private Sprite GetCrownSprite(int rank)
        {
            var index = rank - 1;
            if (index >= 0 && index < Crowns.Length)
                return Crowns[index];

            return null;
        }

        /// <summary>
        /// Turns a sorted index into a sorting order that is never zero for a nonzero interval.
        /// Without a trappable character: -(index + 1) * interval, e.g. interval 10 gives -10, -20,
        /// -30. With one at index 3, earlier indexes get (index - 4) * interval, so index 2 gives
        /// -20 and index 0 gives -40; it and later ones get (index - 2) * interval, so index 3
        /// gives 10 and index 5 gives 30.
        /// </summary>
        private int GetLayerForCharacter(int index, int biggerCharacterIndex)
        {
            var interval = RenderingLayers.SortingOrderInterval[0];

            if (biggerCharacterIndex < 0)
            {
                return -(index + 1) * interval;
            }

            int layerIndex = index < biggerCharacterIndex ? (index - biggerCharacterIndex - 1) : (index - biggerCharacterIndex + 1);

            layerIndex *= interval;
            return layerIndex;
        }

        private void PrintEaterData(string prefix, EaterData eater)
        {
            Debug.Log(prefix + " EaterID: " + eater.EaterId + " Name: " + eater.Name + " Food: " +
                                            eater.FoodCount + " Fish: " + eater.FishId);
        }

        private void CameraLookAtMyCharacter()
        {
            ControllerCamera.Instance.FollowCharacter(MyCharacterController);
        }

        /// <summary>
        /// True when there is no local fish or it isn't the one with eater id MyMainEaterId;
        /// SpawnEaters then adopts the spawned fish.
        /// </summary>
        private bool MyCharacterDoesNotExists()
        {
            return MyCharacterController == null || MyCharacterController.EaterId != MyMainEaterId;
        }

        /// <summary>
        /// Hides the leaderboard and disables the GameController at once, then after the delay
        /// shows the continue prompt only if the game state is TABLE and the game-over screen isn't
        /// showing.
        /// </summary>
        IEnumerator ShowAdsAfterTime(float time)
        {
            MonoSingleton<ControllerLeaderboard>.Instance.HideLeaderboard();
            Singleton<GameController>.Instance.Disable();

            yield return new WaitForSeconds(time);
            Debug.Log("Game state:" + Singleton<GameStateService>.Instance.CurrentState);
            if (Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.TABLE && !Singleton<GameOverController>.Instance.IsShowing)
            {
                WorldService.Instance.ShowGameContinue();
            }
        }

        private class CharacterNotFoundException : Exception
        {
            public CharacterNotFoundException(string msg) : base(msg) { }
        }

        /// <summary>
        /// First dead character of this fish type; SpawnEaters reuses it before instantiating a new
        /// one.
        /// </summary>
        private CharacterController GetPooledCharacter(SByte fishType)
        {
            return myCharacters.Find(fish => !fish.IsAlive && fish.FishId == fishType);
        }
    }
}
