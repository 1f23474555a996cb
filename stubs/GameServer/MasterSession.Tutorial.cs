// Stand-in for the game's auth and master server: the first-run tutorial's packets. The tutorial's world is simulated
// locally by the client; the server only takes the name chosen and gives the tutorial's reward bowl, once per account.
using Calleza.Packets;

namespace LocalServer
{
	public partial class MasterSession
	{
		// The name the tutorial ends with; an empty one (no name entered) keeps the account's name.
		private void On(CM_SET_PLAYER_NAME packet)
		{
			if (!string.IsNullOrEmpty(packet.name))
			{
				account.Name = packet.name;
			}
		}

		// Sent on every start once the tutorial is done: the first time the tutorial bowl goes into the first empty slot
		// (SM_FISHBOWL_SLOT), later no second bowl. The answer's slot is -1 either way: the client takes a negative slot as
		// the fish-bowl part of its tutorial done (its reward screen showed the bowl) and starts the lobby's callouts,
		// which point at the tutorial bowl while one is in a slot.
		private void On(CM_TUTORIAL_REWARD packet)
		{
			SM_FISHBOWL_SLOT slot = account.TutorialRewardGiven ? null : account.PutBowl(GameData.TutorialBowl);
			if (slot != null)
			{
				account.TutorialRewardGiven = true;
				Send(slot);
			}
			Send(new SM_TUTORIAL_REWARD { slotId = -1 });
		}

		// The tutorial bowl opened: the first quest comes (the lobby's callouts go on to it).
		private void OpenedTutorialBowl()
		{
			GiveQuest(GameData.ProvingGrounds());
		}

		// The first quest claimed: the buy-a-skin quest comes.
		private void ClaimedProvingGrounds()
		{
			GiveQuest(GameData.BuySkinQuest());
		}

		private void GiveQuest(SM_DAILY_TASK_INFO quest)
		{
			account.Tasks.Add(quest);
			Send(quest);
		}
	}
}
