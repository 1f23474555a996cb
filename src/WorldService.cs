/*
 * Buffers server world packets by frame number and replays them as a local clock moves along the
 * server's frame timeline. The packet listeners registered in Start file each incoming packet into
 * a per-frame WorldFrameUpdate. OnReceiveWorldInfo sets the starting frame and its server time,
 * and that lets Update start calling ProcessFrames. On each change of render frame, ProcessFrames
 * extrapolates buffered positions up to that frame, runs the game logic for every buffered frame
 * at or below it, and then discards those frames. Player input goes out the other way as split,
 * egg, direction and move-point packets, each held back by a cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe;
using EatMe.Analytics;
using EatMe.CameraSystem;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.FishEggs;
using EatMe.GameState;
using EatMe.Movement;
using EatMe.PingPong;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.SeaWeed;
using EatMe.Skills;
using EatMe.UI.Game;
using EatMe.UI.Loading;
using EatMe.UI.Lobby_2_0;
using EatMe.World;
using BranoVex.Audio;
using BranoVex.Network;
using BranoVex.Network.Packets;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Calleza.Packets;
using Calleza.Enums;
using Random = UnityEngine.Random;
using Int64 = System.Int64;
using EatMe.Ads;
using BranoVex.Util.TaskManager;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;
using EatMe.Config;
using SmartLocalization;

public class WorldService : MonoSingleton<WorldService>
{
    /// <summary>
    /// Reads through to GameDataContainer on every access, so the WorldData replaced in
    /// OnReceiveWorldInfo is used at once.
    /// </summary>
    private WorldData WorldData => GameDataContainer.WorldData;
    private SettingsData SettingsData => GameDataContainer.SettingsData;
    
    /// <summary>
    /// True only while CharacterManager holds a controller for the local player.
    /// </summary>
    public bool IsPlayerAlive => MonoSingleton<CharacterManager>.Instance.MyCharacterController != null;
    
    /// <summary>
    /// Number of eaters in the last SM_WORLD_INFO; zero when its Eaters array is null.
    /// </summary>
    private int eaterCount;
    public long PlayerId { get; private set; }
    /// <summary>
    /// Both FishLevel and FishExp are -1 from Start until a world info packet copies them from the
    /// selected fish set.
    /// </summary>
    public sbyte FishLevel{ get; private set; }
    public int FishExp{ get; private set; }    
    
    /// <summary>
    /// -1 means no world timeline is running; Update returns early until OnReceiveWorldInfo sets
    /// it, and StopProcessingFrameUpdates sets it back.
    /// </summary>
    private int firstFrame = -1;
    /// <summary>
    /// Server time in ms of firstFrame, pushed later by FramesDelay frames; ProcessFrames measures
    /// elapsed frames from it.
    /// </summary>
    private long firstFrameServerTimeMs;
    private long firstFrameTimeMs;

    /// <summary>
    /// Per-frame packet buffer shared by every packet listener and by ProcessFrames; entries stay
    /// until their frame is executed or the buffer is cleared.
    /// </summary>
    private readonly FrameUpdatesContainer frameUpdatesContainer = new FrameUpdatesContainer();

    /// <summary>
    /// MinValue lets the first direction or move-point packet pass the 75 ms throttle at once.
    /// </summary>
    private DateTime lastSentDirectionTime = DateTime.MinValue;
    private Vector2 lastPointToMoveToward = new Vector2(0, 0);
    private float lastInputSentFrame;
    
    /// <summary>
    /// Highest frame number seen in any SM_WORLD_FRAME_UPDATE; the render frame is never allowed to
    /// lag behind it.
    /// </summary>
    public int LatestReceivedFrame;

    private RectTransform canvasRect { get; set; }

    /// <summary>
    /// Both cooldown clocks start at object creation, so the first split or egg waits a full
    /// cooldown from then.
    /// </summary>
    private DateTime lastSplitRequestTime = DateTime.Now;
    private DateTime lastEggPoopTime = DateTime.Now;

    /// <summary>
    /// Frame currently shown; it is stamped on outgoing split, egg and direction packets.
    /// </summary>
    public int CurrentRenderFrame;

    public bool isResumeDisabled;
    
    /// <summary>
    /// Set when the local player's eater resumes movement, so the next UpdateMoveTowardPoint skips
    /// the throttle once.
    /// </summary>
    private bool forceSendMovementUpdate = false;
    
    void Start()
    {
        FishLevel = -1;
        FishExp = -1;  
        
        // Hooks up every [PacketListener] method below; without this, no world packet reaches the
        // buffer.
        Server.INSTANCE.RegisterPacketListeners(this);
    }
    
    void Update()
    {
        // Runs only when both a world timeline exists and the scene is loaded; packets still
        // buffer in the meantime.
        if (firstFrame == -1 || !MonoSingleton<GameLoader>.Instance.GameWorldLoaded)
            return;
        ProcessFrames();
    }

    private void ProcessFrames()
    {
        // serverMs is the local clock in ms; the server offset is added to the reference point on
        // the next line.
        Int64 tick = DateTime.Now.Ticks;
        long serverMs = tick / TimeSpan.TicksPerMillisecond;
        
        long currentServerMs = firstFrameServerTimeMs + PingPongService.Instance.serverTimeOffsetCompensated;
        
        // Elapsed local ms divided by frame length, truncated toward zero. Example: FrameDuration
        // 50, firstFrame 1000 and serverMs 260 ahead of currentServerMs give 260/50 = 5.2, so 5
        // and render frame 1005.
        int newRenderFrame = firstFrame + (int) ((serverMs - currentServerMs) / ((float) WorldData.FrameDuration));

        var framesBehind = LatestReceivedFrame - newRenderFrame;

        // If data for later frames has already arrived, jump straight to the latest one. Example:
        // computed 1005 and LatestReceivedFrame 1008 give 1008.
        if (framesBehind > 0)
        {
            newRenderFrame = LatestReceivedFrame;
        }

        // Several Unity frames can fall within one server frame; work is done only when the frame
        // number changes.
        if (newRenderFrame != CurrentRenderFrame)
        {
            CurrentRenderFrame = newRenderFrame;
            
            frameUpdatesContainer.ForEachReversed((frame, wfu) =>
            {
                // Buffered frames above the render frame are left alone until the clock reaches
                // them.
                if (frame <= CurrentRenderFrame)
                {
                    SM_WORLD_FRAME_UPDATE update = wfu.UpdateData;

                    // update position prediction
                    if (update != null)
                    {
                        // we use the update.frame here, so the preediced positions are always in sync and don't glitch around when the frame changes
                        var framePrediction = newRenderFrame - frame;

                        foreach (EaterMovementUpdateData eater in update.EaterMovementUpdateData)
                        {
                            // Mutates EndPosition on the buffered packet itself. Each update is
                            // pushed forward only once, because every frame that passes this test
                            // is removed later in this same call.
                            eater.EndPosition.X += eater.Velocity.X * GameDataContainer.WorldData.FrameDuration * framePrediction;
                            eater.EndPosition.Y += eater.Velocity.Y * GameDataContainer.WorldData.FrameDuration * framePrediction;
                        }

                        foreach (FishEggData fishEgg in update.FishEggUpdateData)
                        {
                            fishEgg.EndPosition.X += fishEgg.Velocity.X * GameDataContainer.WorldData.FrameDuration * framePrediction;
                            fishEgg.EndPosition.Y += fishEgg.Velocity.Y * GameDataContainer.WorldData.FrameDuration * framePrediction;
                        }
                        
                        // Passes the packet's own frame, so consumers pair the extrapolated
                        // positions with that frame number.
                        UpdatePositions(update);
                    }
                }
            });
            //update current frame action
            List<long> toBeRemoved = new List<long>();
            
            frameUpdatesContainer.ForEach((frame, wfu) =>
            {
                if (frame <= CurrentRenderFrame)
                {
                    // Runs every pending frame at or below the render frame, so a jump of several
                    // frames executes all the skipped ones in this call.
                    ExecuteFrameLogic(wfu);
                    toBeRemoved.Add(frame);
                }
                
            });
            toBeRemoved.ForEach(frame => frameUpdatesContainer.Remove(frame));
            
            //refresh order id
            MonoSingleton<CharacterManager>.Instance.RefreshCharacterLayers();
        }
    }
    
    public bool HasFrameUpdate(long frame)
    {
        // True for any buffered entry, even one created by a single side packet and holding no
        // world update.
        return frameUpdatesContainer.Get(frame) != null;
    }
    
    public void RequestSplit()
    {
        // Throttled by SplitCooldownInMs; the timestamp is reset only when a request is actually
        // sent.
        if (IsValidSplitRequest())
        {
            lastSplitRequestTime = DateTime.Now;
            Server.INSTANCE.SendPacket(new CM_REQUEST_EATER_SPLIT()
            {
                Frame = CurrentRenderFrame
            });
        }
    }

    /// <summary>
    /// Does not check IsValidPoopEggRequest itself; it always sends and restarts the egg cooldown.
    /// </summary>
    public void RequestEggPoop()
    {
        lastEggPoopTime = DateTime.Now;
        Server.INSTANCE.SendPacket(new CM_POP_FISH_EGG()
        {
            Frame = CurrentRenderFrame
        });
    }

    public bool IsValidPoopEggRequest()
    {
        // Needs the player's character to exist, since the cooldown in seconds comes from
        // MyCharacterController.
        return ((DateTime.Now - lastEggPoopTime).TotalSeconds >= MonoSingleton<CharacterManager>.Instance.MyCharacterController.FishSkillCooldownInSeconds);
    }

    public bool IsValidSplitRequest()
    {
        return (DateTime.Now - lastSplitRequestTime).TotalMilliseconds >= SettingsData.SplitCooldownInMs;
    }

    public void ClearGame(bool forceCleanup = false)
    {
        Debug.Log("Clear game forceCleanup:" + forceCleanup);
        // Does nothing when the game world is not loaded, and in that case the frame buffer is
        // also left as it is.
        if (MonoSingleton<GameLoader>.Instance.GameWorldLoaded)
        {
            MonoSingleton<ControllerCamera>.Instance.ZoomInAboutToDie(false);
            MonoSingleton<CharacterManager>.Instance.RemoveAllCharacters(forceCleanup);
            MonoSingleton<FoodSpawner>.Instance.RemoveAllFood(forceCleanup);
            MonoSingleton<SeaWeedSpawner>.Instance.RemoveAllSeaWeed(forceCleanup);
            FishEggSpawner.GetInstance().RemoveAllFishEggs(forceCleanup);
            CoinsSpawner.GetInstance().RemoveAllCoins(forceCleanup);
            
            Singleton<GameContinueController>.Instance.HideGameContinue();
            // Called after the scene objects are removed, so no buffered frame can act on them
            // afterward.
            StopProcessingFrameUpdates();
            if (MonoSingleton<MovementControls>.Instance != null)
            {
                MonoSingleton<MovementControls>.Instance.Reset();
            }
        }

        
    }
    
    public void BackToLobby()
    {
        // Stops the timeline before leaving, so no buffered frame runs while the lobby is shown;
        // scene objects are not removed here.
        StopProcessingFrameUpdates();
        Server.INSTANCE.SendPacket(new CM_BACK_TO_LOBBY());
        Singleton<LobbyController>.Instance.ShowLobby(true);

    }

    public void StopProcessingFrameUpdates()
    {
        // Resetting firstFrame halts Update, and clearing drops all pending frames, including ones
        // not yet reached.
        firstFrame = -1;
        frameUpdatesContainer.Clear();
    }

    /// <summary>
    /// Applies each evolution packet to every split piece of its owner. For the local player it
    /// also sends analytics with the seconds elapsed since firstFrameServerTimeMs and saves a
    /// preference that hides the evolution tooltip.
    /// </summary>
    private void ExceuteEvolve(WorldFrameUpdate frameData)
    {
        if (frameData.Evolved != null)
        {
            foreach (SM_EATER_EVOLVED packet in frameData.Evolved)
            {
                var characters =
                    MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(packet.ownerId).ToList();

                characters.ForEach((CharacterController fish) => fish.Evolve(packet.evolution));

                if (packet.ownerId == GameDataContainer.PlayerData.PlayerId)
                {
                    Singleton<AnalyticsService>.Instance
                        .SendClientEventWithFloatValue(ClientAnalyticEvent.EATER_EVOLVED,
                            Singleton<FishCollectionService>.Instance.SelectedFishSet.GetEvolutionInfo(packet.evolution).Name,
                            (float)(DateTime.Now - BranoVex.Util.DateUtil.GetDateTime(firstFrameServerTimeMs)).TotalSeconds);
					// hide evolution tooltip from now on
					MonoSingleton<ConfigService>.Instance.SetPlayerPref (ConfigNames.HIDE_EVOLUTION_TOOLTIP, 1);
					// hide it now
					Singleton<GameController>.Instance.UpdateEvolutionnTooltip ();
                }
            }
        }
    }
    
    /// <summary>
    /// Coins eaten are credited to the eater as FoodType.Coin before deleted coins are removed. All
    /// of this, spawning included, sits inside the UpdateData check, so it runs only for frames
    /// that also carry a world update.
    /// </summary>
    private void ExecuteCoinActions(WorldFrameUpdate frameData)
    {
        if (frameData.UpdateData != null)
        {
            SM_WORLD_FRAME_UPDATE worldFrameUpdate = frameData.UpdateData;

            if (worldFrameUpdate.CoinEaten != null)
            {
                foreach (EaterEatCoin eaterEatCoin in worldFrameUpdate.CoinEaten)
                {
                    Singleton<GameController>.Instance.EatCoin(eaterEatCoin.eaterId, eaterEatCoin.coinId);
                    CoinsSpawner.GetInstance().CoinEaten(eaterEatCoin.coinId);
                    
                    MonoSingleton<CharacterManager>.Instance.FoodEaten(eaterEatCoin.eaterId, FoodType.Coin);
                }
            }

            if (worldFrameUpdate.deletedCoins != null)
            {
                foreach (Int16 coinId in worldFrameUpdate.deletedCoins)
                {
                    CoinsSpawner.GetInstance().RemoveCoin(coinId);
                }
            }

            // Each buffered SM_SPAWN_COIN for this frame is spawned in the order it was added.
            if (frameData.SpawnNewCoins != null)
            {
                // Server sends multiple frames of coin spawn as they come in bulks
                foreach (var coinSpawnFrame in frameData.SpawnNewCoins)
                    CoinsSpawner.GetInstance().SpawnNewCoins(coinSpawnFrame.spawnedCoins);
            }
        }
    }
    
    /// <summary>
    /// Eggs that were eaten or deleted are removed through the same RemoveFishEgg call, and only
    /// eaten ones credit the eater with FoodType.Poop.
    /// </summary>
    private void ExecuteFishEggActions(WorldFrameUpdate frameData)
    {
        if (frameData.UpdateData != null)
        {
            SM_WORLD_FRAME_UPDATE worldFrameUpdate = frameData.UpdateData;

            if (worldFrameUpdate.fishEggsEaten != null)
            {
                foreach (EaterEatFishEgg eaterEatFishEgg in worldFrameUpdate.fishEggsEaten)
                {
                    FishEggSpawner.GetInstance().RemoveFishEgg(eaterEatFishEgg.fishEggId);
                    
                    MonoSingleton<CharacterManager>.Instance.FoodEaten(eaterEatFishEgg.eaterId, FoodType.Poop);
               }
            }

            if (worldFrameUpdate.deletedFishEggs != null)
            {
                foreach (Int16 fishEggId in worldFrameUpdate.deletedFishEggs)
                {
                    FishEggSpawner.GetInstance().RemoveFishEgg(fishEggId);
                }
            }
        }

        // Unlike the removals above, egg spawns run even when the frame has no world update.
        if (frameData.SpawnNewFishEggs != null)
        {
            // Server sends multiple frames of eggs spawn as the come in bulks
            foreach (var fishEggSpawnFrame in frameData.SpawnNewFishEggs)
                FishEggSpawner.GetInstance().SpawnNewFishEggs(fishEggSpawnFrame.spawnedFishEggs);
        }
    }

    private void ExecuteSeaWeedActions(WorldFrameUpdate frameData)
    {
        if (frameData.UpdateData != null)
        {
            SM_WORLD_FRAME_UPDATE worldFrameUpdate = frameData.UpdateData;
            
            // Both seaweed arrays are iterated without a null check, so a world update is expected
            // to carry them, even if empty.
            foreach (short SeaWeedId in worldFrameUpdate.deletedSeaWeeds)
            {
                MonoSingleton<SeaWeedSpawner>.Instance.DestroySeaWeed(SeaWeedId);
            }

            foreach (SeaWeedData seaWeedData in worldFrameUpdate.SpawnedSeaWeed)
            {
                // Each seaweed is passed to SpawnSeaWeed on its own, as a one-element array.
                MonoSingleton<SeaWeedSpawner>.Instance.SpawnSeaWeed(new SeaWeedData[] { seaWeedData });
            }
        }
        
        // Trap events come from their own packets and are applied whether or not the frame has a
        // world update.
        if (frameData.EaterTrappedActions != null)
        {
            foreach (SM_EATER_TRAPPED trappedPacket in frameData.EaterTrappedActions)
            {
                Debug.Log("sea weed: " + trappedPacket.SeaWeedId + " trapped: " + trappedPacket.EaterId + " @frame: " + trappedPacket.FrameNumber);
                    
                MonoSingleton<SeaWeedSpawner>.Instance.SeaWeedTrappedPlayer(trappedPacket.SeaWeedId, trappedPacket.EaterId);

                // The trapped eater is also told through CharacterManager, on top of the seaweed
                // reacting.
                MonoSingleton<CharacterManager>.Instance.SeaWeedEaten(trappedPacket.EaterId);
            }
        }
    }

    private void ExecuteSplitting(WorldFrameUpdate frameData)
    {
        if (frameData.EaterSplitActions != null)
        {
            // All splits of the frame are passed in one call, in the order their packets arrived.
            MonoSingleton<CharacterManager>.Instance.SplitEater(frameData.EaterSplitActions);
            frameData.EaterSplitActions = null;//so only executes once
        }
    }

    private void ExecuteEating(WorldFrameUpdate frameData)
    {
        if (frameData.UpdateData != null)
        {
            SM_WORLD_FRAME_UPDATE worldFrameUpdate = frameData.UpdateData;

            // Food counts are refreshed before any eat event, so the eating handlers below see
            // this frame's counts.
            UpdateFoodCounts(worldFrameUpdate.EaterMovementUpdateData);
            UpdateFoodCounts(worldFrameUpdate.EaterFoodUpdateData);

            List<short> foodIdsEaten = new List<short>();

            // Eaten food ids are gathered over all eaters so that respawning happens in one call
            // at the end.
            foreach (EaterEatFoods eaterEatFoods in worldFrameUpdate.foodsEaten)
            {
                foodIdsEaten.AddRange(eaterEatFoods.foodIds);
                
                MonoSingleton<CharacterManager>.Instance.FoodEaten(eaterEatFoods.eaterId, FoodType.Algea);
            }

            foreach (EaterEatEater eaterEatEater in worldFrameUpdate.eatersEaten)
            {
                var eatenChar = MonoSingleton<CharacterManager>.Instance.GetCharacterController(eaterEatEater.eatenId);
                var eater = MonoSingleton<CharacterManager>.Instance.GetCharacterController(eaterEatEater.eaterId);
                
                if (eater != null)
                {
                    // The eater is credited as Fish when the eaten piece has another owner,
                    // SelfSplitted when both belong to the same owner, and None when the eaten
                    // piece is no longer known locally.
                    MonoSingleton<CharacterManager>.Instance.FoodEaten(eaterEatEater.eaterId,
                        (eatenChar != null) ?
                            (eatenChar.OwnerId != eater.OwnerId ? FoodType.Fish : FoodType.SelfSplitted)            // enemy or friend?
                            : FoodType.None);
                }
                

                if (eatenChar != null)
                {
                    // Passes newPrimaryEaterId so CharacterManager can pick the owner's next main
                    // piece when the eaten one was the main one.
                    MonoSingleton<CharacterManager>.Instance.GetEaten(eaterEatEater.eatenId, eaterEatEater.newPrimaryEaterId, eaterEatEater.eaterId);
                }
            }
                    
            // Removes the eaten food and spawns the food the server sent for this frame together.
            MonoSingleton<FoodSpawner>.Instance.RespawnEatenFood(foodIdsEaten, worldFrameUpdate.SpawnedFood);
        }
    }

    /// <summary>
    /// Pushes each eater's server food count to its character by eater id.
    /// </summary>
    private void UpdateFoodCounts(EaterFoodUpdateData[] EaterFoodUpdateData)
    {
        foreach (EaterFoodUpdateData eaterFood in EaterFoodUpdateData)
        {
            MonoSingleton<CharacterManager>.Instance.UpdateFoodCount(eaterFood.EaterId, eaterFood.FoodCount);
        }
    }

    private void UpdatePositions(SM_WORLD_FRAME_UPDATE worldFrameUpdate)
    {
        // Eaters and eggs both receive the packet's frame number along with their extrapolated
        // positions.
        MonoSingleton<CharacterManager>.Instance.UpdateEaterFrameData(worldFrameUpdate.Frame, worldFrameUpdate.EaterMovementUpdateData);
        FishEggSpawner.GetInstance().UpdateFishEggFrameData(worldFrameUpdate.Frame, worldFrameUpdate.FishEggUpdateData);
    }

    private void ExecuteFrameLogic(WorldFrameUpdate frameData)
    {
        // Spawns run first, so eaters that appear in this frame already exist when its splits,
        // eating and skills look them up. Removal of leaving eaters comes after the coin actions,
        // and evolution runs last.
        ExecuteSpawnEaters(frameData);
        ExecuteMovementResume(frameData);
        ExecuteSplitting(frameData);
        ExecuteEating(frameData);
        ExecuteSeaWeedActions(frameData);
        ExecuteFishEggActions(frameData);
        ExecuteSkillActions(frameData);
        ExecuteCoinActions(frameData);
        ExecuteRemoveEaters(frameData);
        ExecuteDeatMatchEnd(frameData);
        ExceuteEvolve(frameData);

        if (frameData.UpdateData != null)
        {
            Singleton<GameController>.Instance.UpdateScore(frameData.UpdateData.score);
            // The progress bar shows the sum of EvolutionFoodCount over all split pieces of the
            // local player.
            Singleton<GameController>.Instance.UpdateEvolutionProgressBar(
                MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(PlayerId)
                    .Sum(fish => fish.EvolutionFoodCount));
        }
    }

    private void ExecuteSkillActions(WorldFrameUpdate frameData)
    {
        // The three skill parts are independent, and each one runs only if its packet arrived for
        // this frame.
        if (frameData.SkillCast != null)
        {
            Singleton<ServiceSkills>.Instance.ExecuteFishSkill(frameData.SkillCast);
        }

        if (frameData.SolarFlare != null)
        {
            Singleton<ServiceSkills>.Instance.ExecuteSolarFlare(frameData.SolarFlare);
        }

        if (frameData.SkillStateUpdates != null)
        {
            Singleton<ServiceSkills>.Instance.ExecuteFishSkillUpdates(frameData.SkillStateUpdates);
        }
    }

    private void ExecuteRemoveEaters(WorldFrameUpdate frameData)
    {
        if (frameData.EaterLeft != null)
        {
            // Every eater that left in this frame is removed by id, after the other actions of the
            // frame have used it.
            frameData.EaterLeft.ForEach((eater =>
            {
                MonoSingleton<CharacterManager>.Instance.RemoveCharacter(eater.EaterId);
            }));
        }
    }

    private void ExecuteSpawnEaters(WorldFrameUpdate frameData)
    {
        if (frameData.SpawnNewEater != null)
        {
            List<EaterData> data = new List<EaterData>();
            // The spawn packets are unwrapped into one array so CharacterManager spawns them in a
            // single call, with no completion callback.
            frameData.SpawnNewEater.ForEach((eater =>
            {
                data.Add(eater.EaterData);
            }));
            MonoSingleton<CharacterManager>.Instance.SpawnEaters(data.ToArray(), null);
        }
    }

    private void ExecuteMovementResume(WorldFrameUpdate frameData)
    {
        if (frameData.ResumeMovement != null)
        {
            frameData.ResumeMovement.ForEach((packet =>
            {
                var characterController = MonoSingleton<CharacterManager>.Instance.GetCharacterController(packet.EaterId);
                if (characterController != null)
                {
                    characterController.ResumeMovement();
                    
                    // Only a resume of the local player's own eater sets the force flag; other
                    // eaters just resume.
                    if (characterController.OwnerId == MonoSingleton<WorldService>.Instance.PlayerId)
                    {
                        forceSendMovementUpdate = true;
                    }
                }
            }));
        }
    }

    private void ExecuteDeatMatchEnd(WorldFrameUpdate frameData)
    {
        if (frameData.DeathMatchEnd != null)
        {
            // Game-over state is entered before the death match result is handed over.
            Singleton<GameService>.Instance.OnGameOver();
            Singleton<EatMe.GameOver.ServiceGameOver>.Instance.ExecuteDeatMatchEnd(frameData.DeathMatchEnd);
        }
    }

    [PacketListener]
    private void OnEvolution(SM_EATER_EVOLVED packet)
    {
        // Listeners like this one do not act immediately: they append the packet to its frame's
        // list, which is created on first use, and the packet waits there until that frame is
        // rendered.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.frameId);

        if (worldFrameUpdate.Evolved == null)
        {
            worldFrameUpdate.Evolved = new List<SM_EATER_EVOLVED>();
        }

        worldFrameUpdate.Evolved.Add(packet);
    }

    [PacketListener]
    private void OnResumeMovement(SM_RESUME_MOVEMENT packet)
    {
        // Filed by FrameNumber and applied by ExecuteMovementResume when the frame runs.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.ResumeMovement == null)
        {
            worldFrameUpdate.ResumeMovement = new List<SM_RESUME_MOVEMENT>();
        }

        worldFrameUpdate.ResumeMovement.Add(packet);
    }

    [PacketListener]
    private void OnSpawnNewFishEggs(SM_SPAWN_FISH_EGG packet)
    {
        // More than one egg spawn packet can land on the same frame; each one is kept.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.SpawnNewFishEggs == null)
        {
            worldFrameUpdate.SpawnNewFishEggs = new List<SM_SPAWN_FISH_EGG>();
        }

        worldFrameUpdate.SpawnNewFishEggs.Add(packet);
    }

    [PacketListener]
    private void OnSpawnNewCoins(SM_SPAWN_COIN packet)
    {
        // Appended like egg spawns; ExecuteCoinActions spawns them from this list.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.SpawnNewCoins == null)
        {
            worldFrameUpdate.SpawnNewCoins = new List<SM_SPAWN_COIN>();
        }

        worldFrameUpdate.SpawnNewCoins.Add(packet);
    }


    [PacketListener]
    private void OnWorldUpdate(SM_WORLD_FRAME_UPDATE worldFrameUpdate)
    {
        WorldFrameUpdate frame =
            getOrCreateWorldFrameUpdate(worldFrameUpdate.Frame);
        
        // A second update for the same frame replaces the first; only the last one is executed.
        frame.UpdateData = worldFrameUpdate;

        // LatestReceivedFrame only ever rises, so an older packet arriving late cannot pull the
        // render frame back.
        if (worldFrameUpdate.Frame > LatestReceivedFrame)
        {
            LatestReceivedFrame = worldFrameUpdate.Frame;
        }
    }

    [PacketListener]
    private void OnEaterTrapped(SM_EATER_TRAPPED packet)
    {
        // Stored per frame, so the trap plays in step with the positions of that frame.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.EaterTrappedActions == null)
        {
            worldFrameUpdate.EaterTrappedActions = new List<SM_EATER_TRAPPED>();
        }

        worldFrameUpdate.EaterTrappedActions.Add(packet);
    }

    [PacketListener]
    private void OnReceivedSpawnFood(SM_SPAWN_FOOD packet)
    {
        // Food spawns are not buffered by frame; they apply as soon as the world scene is loaded.
        ShowWorld(() =>
        {
            MonoSingleton<FoodSpawner>.Instance.SpawnFood(packet.SpawnedFood);
        });
    }

    [PacketListener]
    private void OnReceiveWorldInfo(SM_WORLD_INFO worldInfo)
    {
        // World and settings data are stored before ClearGame and before the deferred setup, so
        // the frame math below uses this world's values.
        GameDataContainer.WorldData = worldInfo.WorldData;
        Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.JOINED_WORLD);
        Debug.Log($"New game started @frame: {worldInfo.CurrentFrame} continueCost:{worldInfo.ResumeCostCoins}");
        GameDataContainer.SettingsData = worldInfo.SettingsData;
        GameDataContainer.ContinueCostCoin = worldInfo.ResumeCostCoins;
        PlayerId = worldInfo.PlayerId;
        this.FishLevel = Singleton<FishCollectionService>.Instance.SelectedFishSet.Level;
        this.FishExp = Singleton<FishCollectionService>.Instance.SelectedFishSet.Exp;
        // Wipes the previous world with forced cleanup before the new one is built; this does
        // nothing if the scene is not loaded yet.
        ClearGame(true);
        ShowWorld(() =>
        {
            Debug.LogFormat("=======SET PLAYER ID : {0} | FishLevel : {1} | FishExp : {2}", PlayerId,
                this.FishLevel, this.FishExp);
            IEnumerable<EaterData> allMyEaters =
                worldInfo.Eaters.Where(eater => eater.OwnerId == PlayerId);

            if (allMyEaters.Any())
            {
                // The local player's main eater is the own piece with the highest FoodCount, or -1
                // when the player has no eater in the world.
                MonoSingleton<CharacterManager>.Instance.MyMainEaterId = allMyEaters.OrderByDescending((eater => eater.FoodCount)).First().EaterId;
            }
            else
            {
                MonoSingleton<CharacterManager>.Instance.MyMainEaterId = -1;
            }

            // Setting firstFrame is what starts ProcessFrames, and starting all three counters at
            // the same frame makes the first render frame equal the server's current one.
            firstFrame = CurrentRenderFrame = LatestReceivedFrame = worldInfo.CurrentFrame;
            // Pushes the reference time later by FramesDelay frames. Example: FramesDelay 3 and
            // FrameDuration 50 delay the render clock by 150 ms.
            firstFrameServerTimeMs = worldInfo.FrameStartTimeMs + WorldData.FramesDelay*WorldData.FrameDuration;

            FishEggSpawner.GetInstance().SpawnExistingFishEggs(worldInfo.FishEggs);
            MonoSingleton<SeaWeedSpawner>.Instance.SpawnSeaWeed(worldInfo.SeaWeeds);
            MonoSingleton<AudioService>.Instance.PlaySoundBGLoop(Sound.BGNormal);
            eaterCount = worldInfo.Eaters == null ? 0 : worldInfo.Eaters.Length;

            // Loading is reported complete after spawning finishes, or at once when there are no
            // eaters to spawn.
            if (eaterCount > 0)
            {
                MonoSingleton<CharacterManager>.Instance.SpawnEaters(worldInfo.Eaters, () =>
                {
                    Singleton<LoadingController>.Instance.LoadCompleted();
                });
            }
            else
            {
                Singleton<LoadingController>.Instance.LoadCompleted();
            }

            // With no own character, the camera follows targetEaterId and the continue prompt is
            // shown; otherwise the game UI is enabled and the score reset.
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController == null)
            {
                MonoSingleton<ControllerCamera>.Instance.FollowCharacter(MonoSingleton<CharacterManager>.Instance.GetCharacterController(worldInfo.targetEaterId));
                ShowGameContinue();
            }
            else
            {
                Singleton<GameController>.Instance.Enable();
                Singleton<GameController>.Instance.ResetScore();
            }
        });
    }

    [PacketListener]
    private void OnReceivedGameOverData(SM_GAME_OVER packet)
    {
        ShowWorld(() =>
        {
            // The resume cost from this packet overwrites the one set by the world info.
            GameDataContainer.ContinueCostCoin = packet.resumeCostCoins;
            Debug.Log("[OnReceivedGameOverData] resume coin cost: " + packet.resumeCostCoins);

            MonoSingleton<ControllerCamera>.Instance.ZoomInAboutToDie(true);
        });
    }

    /// <summary>
    /// Hides the lobby and runs onLoaded at once if the world scene is ready. Otherwise it starts
    /// loading and registers a repeating task; the task returns true while loading continues and
    /// false on the call that runs onLoaded.
    /// </summary>
    void ShowWorld(Action onLoaded)
    {
        Singleton<LobbyController>.Instance.ShowLobby(false);
        
        if(MonoSingleton<GameLoader>.Instance.GameWorldLoaded)
        {
            onLoaded();
        }
        else
        {
            MonoSingleton<GameLoader>.Instance.LoadGameWorld();
            MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(()=>
            {
                var gameWorldIsLoaded = MonoSingleton<GameLoader>.Instance.GameWorldLoaded;
                if(gameWorldIsLoaded)
                {   
                    onLoaded();
                }
                return !gameWorldIsLoaded;
            },100);
        }
    }

    [PacketListener]
    private void OnSpawnEater(SM_EATER_SPAWNED packet)
    {
        // Spawned eaters wait in the buffer until their frame, where ExecuteSpawnEaters runs
        // first.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.SpawnNewEater == null)
        {
            worldFrameUpdate.SpawnNewEater = new List<SM_EATER_SPAWNED>();
        }

        worldFrameUpdate.SpawnNewEater.Add(packet);
    }

    [PacketListener]
    private void OnEaterSplit(SM_EATER_SPLIT packet)
    {
        // Splits are buffered per frame; ExecuteSplitting then nulls the list once it has run.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.EaterSplitActions == null)
        {
            worldFrameUpdate.EaterSplitActions = new List<SM_EATER_SPLIT>();
        }

        worldFrameUpdate.EaterSplitActions.Add(packet);
    }

    [PacketListener]
    private void OnEaterLeft(SM_EATER_LEFT packet)
    {
        // Leaving eaters are removed late in ExecuteFrameLogic, after the other actions of that
        // frame.
        WorldFrameUpdate worldFrameUpdate = getOrCreateWorldFrameUpdate(packet.FrameNumber);

        if (worldFrameUpdate.EaterLeft == null)
        {
            worldFrameUpdate.EaterLeft = new List<SM_EATER_LEFT>();
        }

        worldFrameUpdate.EaterLeft.Add(packet);
    }

    public WorldFrameUpdate getOrCreateWorldFrameUpdate(long frame)
    {
        // Public so that other code can add data to a frame in the same buffer used by the
        // listeners.
        return frameUpdatesContainer.GetOrCreateWorldFrameUpdate(frame);
    }

    private bool DidSingleTap()
    {
        if (Input.touchSupported)
        {
            // True when any touch ended this frame with a tap count of one; always false on
            // devices without touch.
            return Input.touches.Any(touch => touch.phase == TouchPhase.Ended && touch.tapCount == 1);
        }

        return false;
    }

    private bool DidDoubleTap()
    {
        if (Input.touchSupported)
        {
            // deltaTime is the time in seconds since that touch last changed, so a second tap must
            // come within 0.75 s.
            return Input.touches.Any(touch => touch.deltaTime <= 0.75f && touch.tapCount == 2);
        }

        return false;
    }

    public void ShowGameContinue()
    {
        // Logs the current game state before the continue prompt is shown.
        Debug.Log("[ShowGameContinue] Current game state: " + Singleton<GameStateService>.Instance.CurrentState);
        Singleton<GameContinueController>.Instance.ShowGameContinue();
    }

    [PacketListener]
    private void OnLeaderboardRefresh(SM_WORLD_LEADERBOARD packet)
    {
        // Crowns are applied right away and are not tied to any frame.
        MonoSingleton<CharacterManager>.Instance.UpdateCrowns(packet);
    }

    private bool IsAdAvailable()
    {
        return MonoSingleton<AdsService>.Instance.RewardableVideoAdReady;
    }

    public void UpdateMoveTowardPoint(Vector2 point)
    {
        // The force flag skips both the time check and the connection check, and it is cleared by
        // the packet it lets through.
        if (CanSendNewDirection() || forceSendMovementUpdate)
        {
            lastSentDirectionTime = DateTime.Now;
            lastPointToMoveToward = point;
            forceSendMovementUpdate = false;
            Server.INSTANCE.SendPacket(new CM_MOVE_TOWARD_POINT()
            {
                x = point.x,
                y = point.y
            });
        }
    }
    
    public void UpdateDirection(Vector2 newDirection)
    {
        // Shares lastSentDirectionTime with UpdateMoveTowardPoint, so direction and move-point
        // packets throttle each other; the force flag does not apply here.
        if (CanSendNewDirection())
        {
            lastSentDirectionTime = DateTime.Now;
            
            Server.INSTANCE.SendPacket(new CM_UPDATE_DIRECTION()
            {
                CurrentFrame = CurrentRenderFrame,
                Direction = new Calleza.Packets.Vector2()
                {
                    X = newDirection.x,
                    Y = newDirection.y
                }
            });
        }
    }

    private bool CanSendNewDirection()
    {
        // Needs strictly more than 75 ms since the last direction or move-point send, and an open
        // connection.
        return ((DateTime.Now - lastSentDirectionTime).TotalMilliseconds > 75) && Server.INSTANCE.IsConnected();
    }
}
