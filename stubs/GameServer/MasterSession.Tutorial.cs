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

		// Sent on every start once the tutorial is done: the first time the tutorial bowl goes into a slot and the answer
		// names that slot; afterwards (or with every slot full) the answer is slot -1 and no bowl.
		private void On(CM_TUTORIAL_REWARD packet)
		{
			SM_FISHBOWL_SLOT slot = account.TutorialRewardGiven ? null : account.PutBowl(GameData.TutorialBowl);
			if (slot != null)
			{
				account.TutorialRewardGiven = true;
				Send(slot);
			}
			Send(new SM_TUTORIAL_REWARD { slotId = slot != null ? slot.slotId : (sbyte)-1 });
		}
	}
}
