// Stand-in for the game's auth and master server: one plain match per CM_PLAY / CM_PLAY_WITH_FRIEND (and per
// CM_PLAY_TOURNAMENT, whose handler calls StartMatch(true)). A timer thread steps the world every GameData.FrameMs:
// the player's eaters move toward the point asked (or along the direction asked), eat the food they touch and grow,
// evolve after the food the account's fish of the selected id asks (its evolutions as the collection holds them), split
// (and join again after GameData.MergeSeconds) and pop eggs when the rules allow. One larger eater waits at a set place
// and eats the player on touch (SM_GAME_OVER with the continue cost; CM_RESUME_WITH_COINS / CM_RESUME respawn); one
// smaller one, a board's other player, is eaten (a kill) by a fish that much larger; coins are eaten on touch, and a sea
// weed traps the eater touching it for a while. The standings rank by kills, then size. After GameData.MatchSeconds
// (TournamentMatchSeconds in the tournament) the match ends with SM_DEATH_MATCH_END, coins, the fish's experience and
// a reward bowl (the first empty slot; slot 4, the extra one the results screen offers to open now or discard, when the
// others are full: lost if left unopened on CM_BACK_TO_LOBBY); the AfterMatch* hooks get its MatchSummary. State
// changes run under lock (account), as the packet handlers do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Calleza.Enums;
using Calleza.Packets;
using V = Calleza.Packets.Vector2;

namespace LocalServer
{
	public partial class MasterSession
	{
		private Match match;

		// friend: the friend the player joins, who plays in the match too (MasterSession.Friends.cs).
		private void StartMatch(bool tournament, Account friend = null)
		{
			StopMatch();
			match = new Match(this, tournament) { Friend = friend };
			match.Begin();
		}

		private void StopMatch()
		{
			match?.Stop();
		}

		private void On(CM_PLAY packet) => StartMatch(false);

		private void On(CM_PLAY_WITH_FRIEND packet)
		{
			StartMatch(false, FriendToJoin(packet.friendToJoinId));
		}

		private void On(CM_MOVE_TOWARD_POINT packet) => match?.MoveToward(packet.x, packet.y);

		private void On(CM_UPDATE_DIRECTION packet) => match?.MoveAlong(packet.Direction.X, packet.Direction.Y);

		private void On(CM_REQUEST_EATER_SPLIT packet) => match?.Split();

		private void On(CM_POP_FISH_EGG packet) => match?.PopEgg();

		// Respawn now for coins: refused (SM_RESUME_WITH_COINS_FAILED) when the coins are short.
		private void On(CM_RESUME_WITH_COINS packet)
		{
			if (match == null || !match.CanRespawn)
			{
				return;
			}
			if (account.Coins < GameData.ContinueCostCoins)
			{
				Send(new SM_RESUME_WITH_COINS_FAILED());
				return;
			}
			account.Coins -= GameData.ContinueCostCoins;
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			match.Respawn(true);
		}

		private void On(CM_RESUME packet)
		{
			if (match != null && match.CanRespawn)
			{
				match.Respawn(false);
			}
		}

		private void On(CM_LAST_GAME_RESULT_RECEIVED packet)
		{
			// taken: the results were shown
		}

		// Back in the lobby: the new coins and the games played (the reward bowl went to its slot at the match's end; one
		// in slot 4 left unopened is lost).
		private void On(CM_BACK_TO_LOBBY packet)
		{
			SM_FISHBOWL_SLOT bowl = match?.Bowl;
			if (bowl != null && bowl.slotId == GameData.SlotCount - 1 && bowl.state == FishBowlSlotState.LOCKED)
			{
				account.EmptySlot(bowl.slotId);
				Send(bowl);
			}
			StopMatch();
			match = null;
			Send(new SM_CHIPS_UPDATED { chips = account.Coins });
			Send(account.PlayerInfo());
			Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
		}

		private class Eater
		{
			public short Id;
			public long Owner;
			public string Name;
			public float X, Y, Vx, Vy;
			public int Food;
			public sbyte Evolution;
			public int GodTill;
			public int MergeFrame; // a split eater joins its owner's others from this frame on
			public short SeaWeed;  // the sea weed that holds it, till TrappedTill
			public int TrappedTill;

			public float Radius => GameData.Radius(Food);

			public float Distance(float x, float y) => (float)Math.Sqrt((X - x) * (X - x) + (Y - y) * (Y - y));
		}

		private class Match
		{
			const short BigEaterId = 1, SmallEaterId = 2;
			readonly MasterSession session;
			readonly Account account;
			readonly bool tournament;
			readonly Random random = new Random(7);
			readonly List<Eater> eaters = new List<Eater>();
			readonly Dictionary<short, V> food = new Dictionary<short, V>();
			readonly Dictionary<short, int> eggs = new Dictionary<short, int>(); // egg id -> frame it goes
			readonly Dictionary<short, V> coins = new Dictionary<short, V>(), seaWeeds = new Dictionary<short, V>();
			readonly SM_FISH_INFO fish;
			readonly GameData.Rival small = Array.Find(GameData.Rivals, r => r.Id == GameData.SmallEaterOwner);
			Timer timer;
			long startMs;
			int frame, endFrame, lastSplitFrame = -1000, lastEggFrame = -1000;
			short nextEaterId = SmallEaterId + 1, nextEggId = 1;
			public Account Friend; // an eater of theirs waits by the big eater and stands in the standings
			public SM_FISHBOWL_SLOT Bowl; // the reward bowl's slot
			bool hasTarget, hasDirection, over, coinsDue;
			float targetX, targetY, directionX, directionY;
			int score, foodEaten, kills, bigKills, deaths, coinsEaten, largest, bestRank = int.MaxValue;
			sbyte highestEvo;

			public bool Dead { get; private set; }

			public bool CanRespawn => Dead && !over;

			public Match(MasterSession session, bool tournament)
			{
				this.session = session;
				account = session.account;
				this.tournament = tournament;
				fish = account.Fish(account.SelectedFish);
			}

			float Half => GameData.WorldSize / 2f;

			IEnumerable<Eater> Mine => eaters.Where(e => e.Owner == account.Id);

			int FrameMs => GameData.FrameMs;

			public void Begin()
			{
				startMs = GameServer.NowMs;
				endFrame = (tournament ? GameData.TournamentMatchSeconds : GameData.MatchSeconds) * 1000 / FrameMs;
				eaters.Add(new Eater { Id = BigEaterId, Owner = -1, Name = "Big Bob", X = GameData.BigEaterX, Y = GameData.BigEaterY, Food = GameData.BigEaterFood });
				eaters.Add(new Eater { Id = SmallEaterId, Owner = small.Id, Name = small.Name, X = GameData.SmallEaterX, Y = GameData.SmallEaterY, Food = GameData.SmallEaterFood });
				if (Friend != null)
				{
					eaters.Add(new Eater { Id = nextEaterId++, Owner = Friend.Id, Name = Friend.Name, X = -GameData.BigEaterX, Y = GameData.BigEaterY, Food = GameData.StartFood });
				}
				for (short id = 1; id <= GameData.FoodCount; id++)
				{
					food[id] = RandomPoint();
				}
				for (short id = 1; id <= GameData.CoinPlaces.Length; id++)
				{
					coins[id] = Point(GameData.CoinPlaces[id - 1].X, GameData.CoinPlaces[id - 1].Y);
				}
				for (short id = 1; id <= GameData.SeaWeedPlaces.Length; id++)
				{
					seaWeeds[id] = Point(GameData.SeaWeedPlaces[id - 1].X, GameData.SeaWeedPlaces[id - 1].Y);
				}
				session.Send(new SM_GAME_STATE { gameState = GameState.TABLE });
				Spawn();
				session.Send(new SM_SPAWN_FOOD { SpawnedFood = food.Select(f => new FoodData { FoodId = f.Key, Position = f.Value }).ToArray() });
				session.Send(new SM_WORLD_GAME_STATE { gameStartFrame = frame, gameEndFrame = endFrame });
				SendLeaderboard();
				timer = new Timer(state => Tick(), null, FrameMs, FrameMs);
			}

			public void Stop()
			{
				timer?.Dispose();
				over = true;
			}

			// A new eater for the player at the world's centre, then a fresh SM_WORLD_INFO (the coins follow with the next frame).
			void Spawn()
			{
				eaters.Add(new Eater { Id = nextEaterId++, Owner = account.Id, Name = account.Name, Food = GameData.StartFood, GodTill = frame + GameData.MatchSettings().GodModeTimeSeconds * 1000 / FrameMs });
				hasTarget = hasDirection = false;
				Dead = false;
				coinsDue = true;
				session.Send(WorldInfo());
			}

			public void Respawn(bool forCoins)
			{
				if (!forCoins)
				{
					score = 0;
				}
				Spawn();
				session.Send(new SM_WORLD_GAME_STATE { gameStartFrame = frame, gameEndFrame = endFrame });
			}

			SM_WORLD_INFO WorldInfo()
			{
				return new SM_WORLD_INFO
				{
					CurrentFrame = frame, WorldData = GameData.World(), SettingsData = GameData.MatchSettings(), PlayerId = account.Id,
					Eaters = eaters.Select(Data).ToArray(), FishEggs = eggs.Keys.Select(id => Egg(id, 0, 0, 0)).ToArray(),
					SeaWeeds = seaWeeds.Select(w => new SeaWeedData { SeaWeedId = w.Key, Position = w.Value, radius = GameData.World().DefaultSeeWeedRadius }).ToArray(),
					FrameStartTimeMs = startMs + (long)frame * FrameMs, targetEaterId = BigEaterId, Coins = new CoinData[0],
					GameOverFrame = endFrame, ResumeCostCoins = GameData.ContinueCostCoins
				};
			}

			static V Point(float x, float y) => new V { X = x, Y = y };

			// The player's eaters are the fish the player chose; the others' the starter fish.
			sbyte FishOf(long ownerId) => ownerId == account.Id ? account.SelectedFish : GameData.StarterFishId;

			V RandomPoint() => Point((float)(random.NextDouble() * 2 - 1) * (Half - 1), (float)(random.NextDouble() * 2 - 1) * (Half - 1));

			EaterData Data(Eater e)
			{
				return new EaterData
				{
					EaterId = e.Id, FoodCount = (short)e.Food, OwnerId = e.Owner, Name = e.Name, FishId = FishOf(e.Owner), GodModeTillFrame = e.GodTill,
					state = new AbnormalStateType[0], evolution = e.Evolution,
					StartPosition = Point(e.X, e.Y), EndPosition = Point(e.X, e.Y), Velocity = Point(e.Vx, e.Vy)
				};
			}

			static FishEggData Egg(short id, float x, float y, short eaterId)
			{
				return new FishEggData { FishEggId = id, EaterId = eaterId, StartPosition = Point(x, y), EndPosition = Point(x, y), Velocity = Point(0, 0), radius = 0.5f, type = FishEggType.REGULAR_POO };
			}

			public void MoveToward(float x, float y)
			{
				hasTarget = true;
				hasDirection = false;
				targetX = x;
				targetY = y;
			}

			public void MoveAlong(float x, float y)
			{
				hasTarget = false;
				hasDirection = x != 0 || y != 0;
				directionX = x;
				directionY = y;
			}

			// Splits the player's largest eater in two when the split rules allow (count, food, cooldown).
			// The split belongs to the next frame: that frame's update is the first to carry the two halves' food.
			public void Split()
			{
				SettingsData settings = GameData.MatchSettings();
				Eater largest = Mine.OrderByDescending(e => e.Food).FirstOrDefault();
				if (Dead || over || largest == null || Mine.Count() >= settings.maxSplicCount || largest.Food < GameData.World().SplitFoodRequired
					|| (frame - lastSplitFrame) * FrameMs < settings.SplitCooldownInMs)
				{
					return;
				}
				lastSplitFrame = frame;
				float dx = largest.Vx, dy = largest.Vy, length = (float)Math.Sqrt(dx * dx + dy * dy);
				if (length == 0)
				{
					dx = 1;
					length = 1;
				}
				float distance = fish.evolutions[largest.Evolution].data.splitDistance + largest.Radius;
				var split = new Eater { Id = nextEaterId++, Owner = account.Id, Name = account.Name, Food = largest.Food / 2, Evolution = largest.Evolution, X = Clamp(largest.X + dx / length * distance), Y = Clamp(largest.Y + dy / length * distance) };
				largest.Food -= split.Food;
				largest.MergeFrame = split.MergeFrame = frame + GameData.MergeSeconds * 1000 / FrameMs;
				eaters.Add(split);
				session.Send(new SM_EATER_SPLIT { FrameNumber = frame + 1, updatedEaters = new[] { Data(largest) }, newEaters = new[] { Data(split) } });
			}

			// The selected fish's skill (POO): an egg behind the main eater, for its food cost, once its cooldown has passed.
			public void PopEgg()
			{
				Eater main = Mine.OrderByDescending(e => e.Food).FirstOrDefault();
				if (Dead || over || main == null)
				{
					return;
				}
				SM_SKILL_INFO skill = fish.evolutions[main.Evolution].data.skill;
				if (main.Food < skill.foodCost || (frame - lastEggFrame) * FrameMs < skill.cooldownMs)
				{
					return;
				}
				lastEggFrame = frame;
				main.Food -= skill.foodCost;
				short id = nextEggId++;
				eggs[id] = frame + 100;
				session.Send(new SM_SPAWN_FISH_EGG { FrameNumber = frame, spawnedFishEggs = new[] { Egg(id, Clamp(main.X - main.Vx * FrameMs * 3), Clamp(main.Y - main.Vy * FrameMs * 3), main.Id) } });
			}

			float Clamp(float value) => Math.Max(-Half, Math.Min(Half, value));

			void Tick()
			{
				lock (account)
				{
					if (over)
					{
						return;
					}
					int due = (int)((GameServer.NowMs - startMs) / FrameMs);
					while (frame < due && !over)
					{
						Step();
					}
				}
			}

			// One world frame: move, eat, grow, evolve; the big eater eats the player's eaters it touches, the player's eat a
			// smaller one; coins, sea weeds; the end.
			void Step()
			{
				frame++;
				foreach (Eater e in Mine)
				{
					float dx = 0, dy = 0;
					if (e.TrappedTill > frame)
					{
						e.Vx = e.Vy = 0;
						continue;
					}
					if (hasTarget)
					{
						dx = targetX - e.X;
						dy = targetY - e.Y;
					}
					else if (hasDirection)
					{
						dx = directionX;
						dy = directionY;
					}
					float length = (float)Math.Sqrt(dx * dx + dy * dy), step = GameData.Speed * FrameMs / 1000f;
					if (length < 0.1f)
					{
						e.Vx = e.Vy = 0;
						continue;
					}
					float moved = hasTarget ? Math.Min(step, length) : step;
					float x = Clamp(e.X + dx / length * moved), y = Clamp(e.Y + dy / length * moved);
					e.Vx = (x - e.X) / FrameMs;
					e.Vy = (y - e.Y) / FrameMs;
					e.X = x;
					e.Y = y;
				}

				var eaten = new List<EaterEatFoods>();
				var spawned = new List<FoodData>();
				foreach (Eater e in Mine)
				{
					short[] touched = food.Where(f => e.Distance(f.Value.X, f.Value.Y) < e.Radius + GameData.World().DefaultFoodRadius).Select(f => f.Key).ToArray();
					if (touched.Length == 0)
					{
						continue;
					}
					foreach (short id in touched)
					{
						food[id] = RandomPoint();
						spawned.Add(new FoodData { FoodId = id, Position = food[id] });
					}
					e.Food += touched.Length;
					foodEaten += touched.Length;
					score += touched.Length;
					eaten.Add(new EaterEatFoods { eaterId = e.Id, foodIds = touched });
				}

				var eatersEaten = new List<EaterEatEater>();
				foreach (Eater e in Mine.OrderBy(m => m.Food).ToList())
				{
					Eater other = Mine.Where(m => m != e && m.Food >= e.Food && m.MergeFrame <= frame && e.MergeFrame <= frame).FirstOrDefault(m => m.Distance(e.X, e.Y) < m.Radius + e.Radius);
					if (other != null)
					{
						eaters.Remove(e);
						other.Food += e.Food;
						eatersEaten.Add(new EaterEatEater { eaterId = other.Id, eatenId = e.Id, newPrimaryEaterId = Mine.OrderByDescending(m => m.Food).First().Id });
					}
				}
				var left = new List<short>();
				foreach (Eater e in Mine.ToList())
				{
					Eater other = eaters.FirstOrDefault(o => (o.Id == BigEaterId || o.Id == SmallEaterId) && e.Distance(o.X, o.Y) < e.Radius + o.Radius);
					if (other != null && e.Food >= other.Food * GameData.World().RequiredSizeDifferenceToEatEater)
					{
						// a fish that much larger eats the other: a kill; the other leaves the match
						eaters.Remove(other);
						e.Food += other.Food;
						kills++;
						eatersEaten.Add(new EaterEatEater { eaterId = e.Id, eatenId = other.Id, newPrimaryEaterId = -1 });
						left.Add(other.Id);
					}
					else if (other != null && other.Id == BigEaterId && e.GodTill < frame)
					{
						eaters.Remove(e);
						other.Food += e.Food;
						bigKills++;
						Eater next = Mine.OrderByDescending(m => m.Food).FirstOrDefault();
						eatersEaten.Add(new EaterEatEater { eaterId = other.Id, eatenId = e.Id, newPrimaryEaterId = next != null ? next.Id : (short)-1 });
					}
				}

				var coinsEatenNow = new List<EaterEatCoin>();
				var trapped = new List<SM_EATER_TRAPPED>();
				var resumed = new List<SM_RESUME_MOVEMENT>();
				var weedsGone = new List<short>();
				foreach (Eater e in Mine)
				{
					foreach (short id in coins.Where(c => e.Distance(c.Value.X, c.Value.Y) < e.Radius + GameData.CoinRadius).Select(c => c.Key).ToList())
					{
						coins.Remove(id);
						coinsEaten++;
						coinsEatenNow.Add(new EaterEatCoin { eaterId = e.Id, coinId = id });
					}
					if (e.SeaWeed != 0 && e.TrappedTill <= frame)
					{
						resumed.Add(new SM_RESUME_MOVEMENT { FrameNumber = frame, EaterId = e.Id });
						seaWeeds.Remove(e.SeaWeed);
						weedsGone.Add(e.SeaWeed);
						e.SeaWeed = 0;
					}
					else if (e.SeaWeed == 0)
					{
						var weed = seaWeeds.FirstOrDefault(w => !eaters.Any(o => o.SeaWeed == w.Key) && e.Distance(w.Value.X, w.Value.Y) < e.Radius + GameData.World().DefaultSeeWeedRadius);
						if (weed.Value != null)
						{
							e.SeaWeed = weed.Key;
							e.TrappedTill = frame + GameData.SeaWeedTrapMs / FrameMs;
							trapped.Add(new SM_EATER_TRAPPED { FrameNumber = frame, EaterId = e.Id, SeaWeedId = weed.Key });
						}
					}
				}
				largest = Math.Max(largest, Mine.Sum(e => e.Food));

				short[] hatched = eggs.Where(g => g.Value <= frame).Select(g => g.Key).ToArray();
				foreach (short id in hatched)
				{
					eggs.Remove(id);
				}

				// the frame's other packets first: the client runs a frame as soon as its update comes
				left.ForEach(id => session.Send(new SM_EATER_LEFT { EaterId = id, FrameNumber = frame }));
				trapped.ForEach(session.Send);
				resumed.ForEach(session.Send);
				if (coinsDue)
				{
					coinsDue = false;
					session.Send(new SM_SPAWN_COIN { FrameNumber = frame, spawnedCoins = coins.Select(c => new CoinData { CoinId = c.Key, CoinType = 1, StartPosition = c.Value, EndPosition = c.Value, Velocity = Point(0, 0), radius = GameData.CoinRadius }).ToArray() });
				}
				session.Send(new SM_WORLD_FRAME_UPDATE
				{
					Frame = frame, FishEggUpdateData = new FishEggData[0],
					EaterMovementUpdateData = eaters.Select(e => new EaterMovementUpdateData { EaterId = e.Id, FoodCount = (short)e.Food, StartPosition = Point(e.X - e.Vx * FrameMs, e.Y - e.Vy * FrameMs), EndPosition = Point(e.X, e.Y), Velocity = Point(e.Vx, e.Vy) }).ToArray(),
					EaterFoodUpdateData = new EaterFoodUpdateData[0], foodsEaten = eaten.ToArray(), fishEggsEaten = new EaterEatFishEgg[0],
					eatersEaten = eatersEaten.ToArray(), SpawnedSeaWeed = new SeaWeedData[0], SpawnedFood = spawned.ToArray(),
					deletedSeaWeeds = weedsGone.ToArray(), deletedFishEggs = hatched, CoinUpdateData = new CoinData[0], CoinEaten = coinsEatenNow.ToArray(),
					deletedCoins = new short[0], score = score
				});

				Evolve();
				if (!Dead && !Mine.Any())
				{
					Dead = true;
					deaths++;
					session.Send(new SM_GAME_OVER { score = score, gameLengthInSec = frame * FrameMs / 1000, highestLeaderBoardPosition = bestRank, FrameNumber = frame, gamesPlayed = account.GamesPlayed, resumeCostCoins = GameData.ContinueCostCoins, eatenFishCnt = kills, coinsCollected = coinsEaten * GameData.CoinValue });
				}
				if (eaten.Count > 0 || eatersEaten.Count > 0 || frame % GameData.LeaderboardEveryFrames == 0)
				{
					SendLeaderboard();
				}
				if (frame >= endFrame)
				{
					End();
				}
			}

			// The next evolution once the player's eaters hold the food it costs, if the player has it unlocked (as the
			// client's evolution bar reads it).
			void Evolve()
			{
				Eater main = Mine.OrderByDescending(e => e.Food).FirstOrDefault();
				int next = main != null ? main.Evolution + 1 : fish.evolutions.Length;
				if (next >= fish.evolutions.Length || fish.evolutions[next].fishState != FishEvolutionState.UNLOCKED
					|| Mine.Sum(e => e.Food) < fish.evolutions[next].data.evolutionFoodCost)
				{
					return;
				}
				foreach (Eater e in Mine)
				{
					e.Evolution = (sbyte)next;
				}
				highestEvo = Math.Max(highestEvo, (sbyte)next);
				session.Send(new SM_EATER_EVOLVED { frameId = frame, ownerId = account.Id, evolution = (sbyte)next });
			}

			// The players by points (their kills: the player's, the big eater's of the player's eaters), then by their food.
			List<WorldLeaderboardEntry> Standings()
			{
				var entries = new List<WorldLeaderboardEntry>
				{
					new WorldLeaderboardEntry { displayName = "Big Bob", points = (short)bigKills, ownerId = -1 },
					new WorldLeaderboardEntry { displayName = account.Name, points = (short)kills, ownerId = account.Id },
					new WorldLeaderboardEntry { displayName = small.Name, points = 0, ownerId = small.Id }
				};
				if (Friend != null)
				{
					entries.Add(new WorldLeaderboardEntry { displayName = Friend.Name, points = 0, ownerId = Friend.Id });
				}
				return entries.OrderByDescending(e => e.points).ThenByDescending(e => FoodOf(e.ownerId)).ToList();
			}

			int FoodOf(long ownerId) => eaters.Where(e => e.Owner == ownerId).Sum(e => e.Food);

			void SendLeaderboard()
			{
				List<WorldLeaderboardEntry> standings = Standings();
				short rank = (short)(standings.FindIndex(e => e.ownerId == account.Id) + 1);
				bestRank = Math.Min(bestRank, rank);
				session.Send(new SM_WORLD_LEADERBOARD { topPlayers = standings.ToArray(), currentPlayerPosition = rank, currentPlayerPoints = (short)kills });
			}

			// The results, the coins (the coins eaten among them), the fish's experience and statistics, and the reward bowl;
			// the summary goes to the AfterMatch hooks.
			void End()
			{
				over = true;
				timer?.Dispose();
				List<WorldLeaderboardEntry> standings = Standings();
				int rank = standings.FindIndex(e => e.ownerId == account.Id) + 1;
				short coins = (short)(10 + score / 2 + coinsEaten * GameData.CoinValue);
				account.Coins += coins;
				account.GamesPlayed++;
				SM_FISHBOWL_SLOT slot = Bowl = account.PutBowl(GameData.MatchBowl); // slot 4, the extra one, only when 0-3 are full
				if (slot != null)
				{
					session.Send(slot);
				}
				int trophies = GameData.TrophiesPerMatch + (standings.Count - rank) * GameData.TrophiesPerPlayerBeaten;
				long trophiesBefore = tournament ? account.TournamentPoints : account.BoardPoints[0];
				float evoExp = (highestEvo + 1) * GameData.ExpPerEvolution, foodExp = foodEaten * GameData.ExpPerFood, killsExp = kills * GameData.ExpPerKill;
				account.FishPlayed(fish, (int)(evoExp + foodExp + killsExp), rank, kills, deaths, largest, highestEvo, trophies);
				session.Send(new SM_DEATH_MATCH_END
				{
					frameId = frame, coinReward = coins, rewardedFishBlowSlot = slot != null ? slot.slotId : (sbyte)-1, evoExp = evoExp, foodExp = foodExp, killsExp = killsExp,
					result = standings.Select(e => new DeathMatchEndEntry
					{
						displayName = e.displayName, points = e.points, ownerId = e.ownerId, isBot = e.ownerId == -1,
						fishType = FishOf(e.ownerId), foodCount = e.ownerId == account.Id ? foodEaten : FoodOf(e.ownerId),
						hightestEvolution = e.ownerId == account.Id ? highestEvo : (sbyte)0,
						trophiesGain = (short)(e.ownerId == account.Id ? trophies : 0), trophies = e.ownerId == account.Id ? (int)(trophiesBefore + trophies) : 0,
						expGain = e.ownerId == account.Id ? (int)(evoExp + foodExp + killsExp) : 0, fishLvl = e.ownerId == account.Id ? fish.fishLvl : (sbyte)0,
						expBarPer = e.ownerId == account.Id ? account.ExpBar(fish) : 0
					}).ToArray()
				});
				session.SendFish(fish);
				session.RunHooks("AfterMatch", new MatchSummary { Tournament = tournament, FoodEaten = foodEaten, Kills = kills, Rank = rank, Points = score, Trophies = trophies });
			}
		}
	}
}
