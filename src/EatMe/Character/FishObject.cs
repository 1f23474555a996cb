using System;

namespace EatMe.Character
{
    // One entry of CharacterManager's fish list: the in-game character prefab of a fish type.
    [Serializable]
    public struct FishObject
    {
        public FishType fishType;
        public CharacterController character;
    }
}
