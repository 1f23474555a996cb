/*
 * Result row for the tutorial's end screen that counts as the local player's when its owner id
 * equals TutorialWorldService's PlayerId.
 */
using UnityEngine;
using UnityEngine.Events;
using Calleza.Packets;
using EatMe.Scripts.Util;


namespace EatMe.Tutorial {
    public class TutorialPlayerResultStats : PlayerResultStats {
        public TutorialPlayerResultStats(int i, DeathMatchEndEntry match) : base(i, match, 0, -1) {
            
        }

        public override bool IsMyPlayer {
            get { return (MonoSingleton<TutorialWorldService>.Instance.PlayerId == result.ownerId); }
        }
    }
}
