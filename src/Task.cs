/*
 * Tracks one quest made of subtasks. SetTaskValue adds progress to each unfinished subtask that
 * matches the action. Once all subtasks finish, the quest is marked complete and pays out
 * experience and items. GetData and SetData copy progress to and from TaskData by subtask position
 * for saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    public class Task : MonoBehaviour
    {
        public List<string> lname;
        [SerializeField]
        private bool isCompleted;
        public List<Tasks> taskList;
        public List<TaskReward> rewardItems;
        public int rewardExp;
        public bool dailyTask;

        void Start()
        {

        }

        public bool IsCompleted()
        {
            return isCompleted;
        }

        public void SetTaskValue(QuestAction action, float value)
        {
            // A completed quest ignores all further input. For example, needed_value 5 with
            // current_value 3 and value 2 gives 5, which meets the target and marks the subtask
            // done.
            if (!isCompleted)
            {
                for (int i = 0; i < taskList.Count; i++)
                {
                    if (taskList[i].taskType == action && !taskList[i].isCompleted)
                    {
                        taskList[i].current_value += value ;
                        if (taskList[i].current_value >= taskList[i].needed_value)
                        {
                            taskList[i].isCompleted = true;
                            // Completion is checked after each subtask finishes. Rewards run only
                            // on the call that marks the quest complete, because later calls stop
                            // at the isCompleted guard.
                            CheckForComplite();
                        }
                    }
                }
            }
        }

        void CheckForComplite()
        {
            bool allCompleted = true;
            for (int i = 0; i < taskList.Count; i++)
            {
                if (!taskList[i].isCompleted)
                {
                    allCompleted = false;
                }
            }
            isCompleted = allCompleted;
            if (isCompleted)
            {
                RewardPlayer();
            }
        }

        void RewardPlayer()
        {
            Player player = GameManager.Instance.player;
            player.GainExp(rewardExp);
            for (int i = 0; i < rewardItems.Count; i++)
            {
                Inventory.Instance.AddItem(rewardItems[i].itemType, rewardItems[i].count);
            }
            NotificationManager.Instance.ShowTaskNot();
        }

        public TaskData GetData()
        {
            // Subtasks are written by index into TaskData's arrays. Values of finished subtasks,
            // and of a finished quest, are not stored.
            TaskData taskData = new TaskData();
            taskData.isCompleted = isCompleted;
            if (!isCompleted)
            {
                for (int i = 0; i < taskList.Count; i++)
                {
                    taskData.tasksCompleted[i] = taskList[i].isCompleted;
                    if (!taskList[i].isCompleted)
                    {
                        taskData.tasksValue[i] = taskList[i].current_value;
                    }
                }
            }
            return taskData;
        }

        public void SetData(TaskData data)
        {
            // This expects data saved from the same subtask order. Finished subtasks keep whatever
            // current_value this object already has.
            isCompleted = data.isCompleted;
            if (!isCompleted)
            {
                for (int i = 0; i < taskList.Count; i++)
                {
                    taskList[i].isCompleted = data.tasksCompleted[i];
                    if (!taskList[i].isCompleted)
                    {
                        taskList[i].current_value = data.tasksValue[i];
                    }
                }
            }
        }
    }

    [Serializable]
    public class TaskReward
    {
        public ItemType itemType;
        public int count;
    }

    [Serializable]
    public class TaskData
    {
        public bool isCompleted;
        /// <summary>
        /// The arrays are fixed at 50 entries, so a Task's taskList must hold at most 50 subtasks
        /// for GetData to fit.
        /// </summary>
        public bool[] tasksCompleted = new bool[50];
        public float[] tasksValue = new float[50];
    }
}
