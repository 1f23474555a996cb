/*
 * Holds one daily, weekly or quest task built from a server task packet plus localized texts.
 * Progress doubles as a claim flag: MarkComplete sets it to -1, which HasClaimed detects and which
 * Completed then no longer reports for a positive MaxProgress. Fixed task ids mark the tutorial
 * and skin-buying quests. UpdateMission refreshes progress and the new flag from a newer instance
 * while keeping the identifying fields.
 */
using System;
using Calleza.Enums;
using Calleza.Packets;

namespace EatMe.Mission
{
    public class Mission
    {
        /// <summary>
        /// Sentinels: a Progress of -1 means the reward was claimed, and a FishId of -1 means the
        /// task is not tied to one fish.
        /// </summary>
        const sbyte CLAIMED_PROGRESS_VALUE = -1;
        const sbyte IS_NOT_FISH_SPECIFIC_MISSION = -1;

        const int TUTORIAL_QUEST_ID_3 = 322;
        const int TUTORIAL_QUEST_ID_2 = 501;
        const int TUTORIAL_QUEST_ID_1 = 502;
        const int BUY_SKIN_QUEST = 320;


        public readonly int TaskId;
        public readonly DailyTaskPeriod Period;
        public readonly DailyTaskType Type;
        public readonly string TaskName;
        public readonly FishBowlTemplate Reward;
        public readonly sbyte FishId;
        public readonly string TaskDescription;
        public readonly string ToolTipText;


        public Mission(SM_DAILY_TASK_INFO taskInfo, string taskName, string taskDescription, string toolTipText, bool isNew)
        {
            TaskId = taskInfo.taskId;
            Period = taskInfo.period;
            Type = taskInfo.type;
            Reward = taskInfo.reward;

            TaskName = taskName;
            TaskDescription = taskDescription;
            ToolTipText = toolTipText;

            Progress = taskInfo.progress;
            MaxProgress = taskInfo.maxProgress;
            FishId = taskInfo.fishId;

            // Completed reads Progress and MaxProgress, so they must be assigned above; a task
            // that already arrives complete is never flagged new.
            IsNew = isNew && !Completed;

        }

        public int Progress
        {
            get;
            private set;
        }
        public int MaxProgress
        {
            get;
            private set;
        }

        public bool Completed
        {
            get
            {
                return Progress >= MaxProgress;
            }
        }

        public bool IsFishSpecific
        {
            get
            {
                return FishId != IS_NOT_FISH_SPECIFIC_MISSION;
            }
        }

        public bool HasClaimed
        {
            get
            {
                return Progress == CLAIMED_PROGRESS_VALUE;
            }
        }

        public bool IsNew
        {
            get;
            private set;
        }

        public bool IsTutorialQuest
        {
            get { return IsCompleteEvoTutorialQuest || IsProvingGrounds1 || IsProvingGrounds2 || IsBuySkinQuest; }
        }

        public bool IsCompleteEvoTutorialQuest
        {
            get { return TaskId == TUTORIAL_QUEST_ID_1; }
        }

        public bool IsProvingGrounds1
        {
            get { return TaskId == TUTORIAL_QUEST_ID_2; }
        }

        public bool IsProvingGrounds2
        {
            get { return TaskId == TUTORIAL_QUEST_ID_3; }
        }

        public bool IsBuySkinQuest
        {
            get { return TaskId == BUY_SKIN_QUEST; }
        }

        public bool IsShownQuestComplete
        {
            get;
            private set;
        }

        public bool IsQuestMission
        {
            get
            {
                // A NONE period marks a quest rather than a daily or weekly task.
                return Period == DailyTaskPeriod.NONE;
            }
        }

        public void UpdateMission(Mission mission)
        {
            // IsShownQuestComplete is not copied, so a popup already shown for this instance stays
            // marked.
            Progress = mission.Progress;
            MaxProgress = mission.MaxProgress;
            IsNew = mission.IsNew;
        }

        internal void MarkComplete()
        {
            Progress = CLAIMED_PROGRESS_VALUE;
        }

        public void UnmarkNew()
        {
            IsNew = false;
        }

        public void MarkShownQuestCompletePopup()
        {
            IsShownQuestComplete = true;
        }
    }
}
