/*
 * Holds at most one WorldFrameUpdate per frame number in a dictionary kept sorted by frame.
 * Entries are created on demand and can be looked up by exact frame or by the nearest frame at or
 * below a limit. Entries can also be removed or visited oldest-first or newest-first.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace EatMe.World
{
    public class FrameUpdatesContainer
    {
        /// <summary>
        /// Ascending key order is what lets GetHighest take the last match and the two ForEach
        /// methods walk frames in time order.
        /// </summary>
        private SortedDictionary<long, WorldFrameUpdate> frameUpdates = new SortedDictionary<long, WorldFrameUpdate>();

        public WorldFrameUpdate GetOrCreateWorldFrameUpdate(long frame)
        {
            WorldFrameUpdate update = null;

            if (frameUpdates.ContainsKey(frame))
            {
                update = frameUpdates[frame];
            }
            else
            {
                update = new WorldFrameUpdate(frame);
                // Storing the new entry means later calls for the same frame return this same
                // instance.
                frameUpdates[frame] = update;
            }

            return update;
        }

        public WorldFrameUpdate GetHighest(long maxFrame)
        {
            WorldFrameUpdate highestWorldFrameUpdate = null;

            // An exact hit needs only a keyed lookup; the linear scan below runs only when
            // maxFrame itself has no entry.
            frameUpdates.TryGetValue(maxFrame, out highestWorldFrameUpdate);

            if (highestWorldFrameUpdate == null)
            {
                // With frames 10, 20 and 30 stored and maxFrame 25, the last entry at or below 25
                // is frame 20; with maxFrame 5 nothing matches and null is returned.
                highestWorldFrameUpdate = frameUpdates.Where(e => e.Key <= maxFrame).Select(e => e.Value).LastOrDefault();
            }

            return highestWorldFrameUpdate;
        }

        public WorldFrameUpdate Get(long frame)
        {
            WorldFrameUpdate update = null;

            // Returns null when the frame has no entry, unlike GetOrCreateWorldFrameUpdate.
            if (frameUpdates.ContainsKey(frame))
            {
                update = frameUpdates[frame];
            }

            return update;
        }

        public void Remove(long frame)
        {
            // Removing a frame that has no entry does nothing.
            frameUpdates.Remove(frame);
        }

        public void ForEach(Action<long, WorldFrameUpdate> action)
        {
            // The action must not add or remove entries here, because changing a SortedDictionary
            // while enumerating it throws.
            foreach (var frameEntity in frameUpdates)
            {
                action(frameEntity.Key, frameEntity.Value);
            }
        }

        public void ForEachReversed(Action<long, WorldFrameUpdate> action)
        {
            // LINQ Reverse copies all entries before the first callback, so the action may remove
            // entries during this walk.
            foreach (var frameEntity in frameUpdates.Reverse())
            {
                action(frameEntity.Key, frameEntity.Value);
            }
        }

        public void Clear()
        {
            frameUpdates.Clear();
        }
    }
}
