// Stand-in for the game's auth and master server: one plain match per CM_PLAY / CM_PLAY_WITH_FRIEND (and per
// CM_PLAY_TOURNAMENT, whose handler calls StartMatch(true)). A timer thread steps the world every GameData.FrameMs:
// the player's eaters move toward the point asked (or along the direction asked), eat the food they touch and grow,
// evolve after the food their fish asks, split (and join again after GameData.MergeSeconds) and pop eggs when the
// rules allow; one larger eater waits at a set place and eats the player on touch (SM_GAME_OVER with the continue
// cost; CM_RESUME_WITH_COINS / CM_RESUME respawn). After GameData.MatchSeconds the match ends with SM_DEATH_MATCH_END,
// coins and a reward bowl (the first empty slot; slot 4, the extra one the results screen offers to open now or
// discard, when the others are full); the AfterMatch* hooks get its MatchSummary. State changes run under
// lock (account), as the packet handlers do.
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

		// Back in the lobby: the new coins and the games played (the reward bowl went to its slot at the match's end).
		private void On(CM_BACK_TO_LOBBY packet)
		{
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

			public float Radius => GameData.Radius(Food);

			public float Distance(float x, float y) => (float)Math.Sqrt((X - x) * (X - x) + (Y - y) * (Y - y));
		}

		private class Match
		{
			const short BigEaterId = 1;
			readonly MasterSession session;
			readonly Account account;
			readonly bool tournament;
			readonly Random random = new Random(7);
			readonly List<Eater> eaters = new List<Eater>();
			readonly Dictionary<short, V> food = new Dictionary<short, V>();
			readonly Dictionary<short, int> eggs = new Dictionary<short, int>(); // egg id -> frame it goes
			readonly SM_FISH_INFO fish = GameData.StarterFish();
			Timer timer;
			long startMs;
			int frame, endFrame, lastSplitFrame = -1000, lastEggFrame = -1000;
			short nextEaterId = BigEaterId + 1, nextEggId = 1;
			public Account Friend; // an eater of theirs waits by the big eater and stands in the standings
			bool hasTarget, hasDirection, over;
			float targetX, targetY, directionX, directionY;
			int score, foodEaten, kills, bestRank = int.MaxValue;

			public bool Dead { get; private set; }

			public bool CanRespawn => Dead && !over;

			public Match(MasterSession session, bool tournament)
			{
				this.session = session;
				account = session.account;
				this.tournament = tournament;
			}

			float Half => GameData.WorldSize / 2f;

			IEnumerable<Eater> Mine => eaters.Where(e => e.Owner == account.Id);

			int FrameMs => GameData.FrameMs;

			public void Begin()
			{
				startMs = GameServer.NowMs;
				endFrame = GameData.MatchSeconds * 1000 / FrameMs;
				eaters.Add(new Eater { Id = BigEaterId, Owner = -1, Name = "Big Bob", X = GameData.BigEaterX, Y = GameData.BigEaterY, Food = GameData.BigEaterFood });
				if (Friend != null)
				{
					eaters.Add(new Eater { Id = nextEaterId++, Owner = Friend.Id, Name = Friend.Name, X = -GameData.BigEaterX, Y = GameData.BigEaterY, Food = GameData.StartFood });
				}
				for (short id = 1; id <= GameData.FoodCount; id++)
				{
					food[id] = RandomPoint();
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

			// A new eater for the player at the world's centre, then a fresh SM_WORLD_INFO.
			void Spawn()
			{
				eaters.Add(new Eater { Id = nextEaterId++, Owner = account.Id, Name = account.Name, Food = GameData.StartFood, GodTill = frame + GameData.MatchSettings().GodModeTimeSeconds * 1000 / FrameMs });
				hasTarget = hasDirection = false;
				Dead = false;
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
					Eaters = eaters.Select(Data).ToArray(), SeaWeeds = new SeaWeedData[0], FishEggs = eggs.Keys.Select(id => Egg(id, 0, 0)).ToArray(),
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

			static FishEggData Egg(short id, float x, float y)
			{
				return new FishEggData { FishEggId = id, StartPosition = Point(x, y), EndPosition = Point(x, y), Velocity = Point(0, 0), radius = 0.5f, type = FishEggType.REGULAR_POO };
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
				session.Send(new SM_EATER_SPLIT { FrameNumber = frame, updatedEaters = new[] { Data(largest) }, newEaters = new[] { Data(split) } });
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
				session.Send(new SM_SPAWN_FISH_EGG { FrameNumber = frame, spawnedFishEggs = new[] { Egg(id, Clamp(main.X - main.Vx * FrameMs * 3), Clamp(main.Y - main.Vy * FrameMs * 3)) } });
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

			// One world frame: move, eat, grow, evolve; the big eater eats the player's eaters it touches; the end.
			void Step()
			{
				frame++;
				foreach (Eater e in Mine)
				{
					float dx = 0, dy = 0;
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
				Eater big = eaters.FirstOrDefault(e => e.Id == BigEaterId);
				foreach (Eater e in Mine.ToList())
				{
					if (big != null && e.Food >= big.Food * GameData.World().RequiredSizeDifferenceToEatEater && e.Distance(big.X, big.Y) < e.Radius + big.Radius)
					{
						// a fish that much larger eats the big eater: a kill
						eaters.Remove(big);
						e.Food += big.Food;
						kills++;
						eatersEaten.Add(new EaterEatEater { eaterId = e.Id, eatenId = big.Id, newPrimaryEaterId = -1 });
						big = null;
					}
					else if (big != null && e.GodTill < frame && e.Distance(big.X, big.Y) < e.Radius + big.Radius)
					{
						eaters.Remove(e);
						big.Food += e.Food;
						Eater next = Mine.OrderByDescending(m => m.Food).FirstOrDefault();
						eatersEaten.Add(new EaterEatEater { eaterId = big.Id, eatenId = e.Id, newPrimaryEaterId = next != null ? next.Id : (short)-1 });
					}
				}

				short[] hatched = eggs.Where(g => g.Value <= frame).Select(g => g.Key).ToArray();
				foreach (short id in hatched)
				{
					eggs.Remove(id);
				}

				session.Send(new SM_WORLD_FRAME_UPDATE
				{
					Frame = frame, FishEggUpdateData = new FishEggData[0],
					EaterMovementUpdateData = eaters.Select(e => new EaterMovementUpdateData { EaterId = e.Id, FoodCount = (short)e.Food, StartPosition = Point(e.X - e.Vx * FrameMs, e.Y - e.Vy * FrameMs), EndPosition = Point(e.X, e.Y), Velocity = Point(e.Vx, e.Vy) }).ToArray(),
					EaterFoodUpdateData = new EaterFoodUpdateData[0], foodsEaten = eaten.ToArray(), fishEggsEaten = new EaterEatFishEgg[0],
					eatersEaten = eatersEaten.ToArray(), SpawnedSeaWeed = new SeaWeedData[0], SpawnedFood = spawned.ToArray(),
					deletedSeaWeeds = new short[0], deletedFishEggs = hatched, CoinUpdateData = new CoinData[0], CoinEaten = new EaterEatCoin[0],
					deletedCoins = new short[0], score = score
				});

				Evolve();
				if (!Dead && !Mine.Any())
				{
					Dead = true;
					session.Send(new SM_GAME_OVER { score = score, gameLengthInSec = frame * FrameMs / 1000, highestLeaderBoardPosition = bestRank, FrameNumber = frame, gamesPlayed = account.GamesPlayed, resumeCostCoins = GameData.ContinueCostCoins });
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
				session.Send(new SM_EATER_EVOLVED { frameId = frame, ownerId = account.Id, evolution = (sbyte)next });
			}

			// The players by points: the player's score against the big eater's food.
			List<WorldLeaderboardEntry> Standings()
			{
				var entries = new List<WorldLeaderboardEntry>
				{
					new WorldLeaderboardEntry { displayName = account.Name, points = (short)score, ownerId = account.Id },
					new WorldLeaderboardEntry { displayName = "Big Bob", points = (short)(eaters.FirstOrDefault(e => e.Id == BigEaterId)?.Food ?? 0), ownerId = -1 }
				};
				if (Friend != null)
				{
					entries.Add(new WorldLeaderboardEntry { displayName = Friend.Name, points = (short)GameData.StartFood, ownerId = Friend.Id });
				}
				return entries.OrderByDescending(e => e.points).ToList();
			}

			void SendLeaderboard()
			{
				List<WorldLeaderboardEntry> standings = Standings();
				short rank = (short)(standings.FindIndex(e => e.ownerId == account.Id) + 1);
				bestRank = Math.Min(bestRank, rank);
				session.Send(new SM_WORLD_LEADERBOARD { topPlayers = standings.ToArray(), currentPlayerPosition = rank, currentPlayerPoints = (short)score });
			}

			// The results, the coins and the reward bowl; the summary goes to the AfterMatch hooks.
			void End()
			{
				over = true;
				timer?.Dispose();
				List<WorldLeaderboardEntry> standings = Standings();
				int rank = standings.FindIndex(e => e.ownerId == account.Id) + 1;
				short coins = (short)(10 + score / 2);
				account.Coins += coins;
				account.GamesPlayed++;
				SM_FISHBOWL_SLOT slot = account.PutBowl(GameData.MatchBowl); // slot 4, the extra one, only when 0-3 are full
				if (slot != null)
				{
					session.Send(slot);
				}
				int trophies = GameData.TrophiesPerMatch + (standings.Count - rank) * GameData.TrophiesPerPlayerBeaten;
				long trophiesBefore = tournament ? account.TournamentPoints : account.BoardPoints[0];
				session.Send(new SM_DEATH_MATCH_END
				{
					frameId = frame, coinReward = coins, rewardedFishBlowSlot = slot != null ? slot.slotId : (sbyte)-1,
					result = standings.Select(e => new DeathMatchEndEntry
					{
						displayName = e.displayName, points = e.points, ownerId = e.ownerId, isBot = e.ownerId != account.Id,
						fishType = FishOf(e.ownerId), foodCount = e.ownerId == account.Id ? foodEaten : e.points,
						hightestEvolution = e.ownerId == account.Id ? Mine.Select(m => m.Evolution).DefaultIfEmpty().Max() : (sbyte)0,
						trophiesGain = (short)(e.ownerId == account.Id ? trophies : 0), trophies = e.ownerId == account.Id ? (int)(trophiesBefore + trophies) : 0
					}).ToArray()
				});
				session.RunHooks("AfterMatch", new MatchSummary { Tournament = tournament, FoodEaten = foodEaten, Kills = kills, Rank = rank, Points = score, Trophies = trophies });
			}
		}
	}
}
