/*
 * The single access point for quest progress. Game actions are sent here and passed on to every
 * Task in taskList, and the list can be counted by its daily flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Core;

namespace Survival
{
    public class TaskManager : MonoBehaviour
    {
        private static TaskManager instance;
        public static TaskManager Instance { get { return instance; } }

        public List<Task> taskList;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Null is never counted, so actions tagged Null never advance a quest.
        /// </summary>
        public void SendTask(QuestAction action, float value)
        {
            if (action != QuestAction.Null)
            {
                // Each Task decides for itself: finished ones, and ones without a matching
                // subtask, ignore the call.
                for (int i = 0; i < taskList.Count; i++)
                {
                    taskList[i].SetTaskValue(action, value);
                }
            }
        }

        /// <summary>Возвращает кол-во Ежедневных заданий</summary>
        public int GetCountDaily()
        {
            int count = 0;
            for (int i = 0; i < taskList.Count; i++)
            {
                // The daily and non-daily counts together always equal taskList.Count.
                if (taskList[i].dailyTask)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>Возвращает кол-во обычных заданий</summary>
        public int GetCountNotDaily()
        {
            int count = 0;
            for (int i = 0; i < taskList.Count; i++)
            {
                if (!taskList[i].dailyTask)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// One quest step. current_value grows with each matching action until it reaches needed_value;
    /// then isCompleted is set and progress stops.
    /// </summary>
    [Serializable]
    public class Tasks
    {
        public QuestAction taskType;
        public float current_value;
        public float needed_value;
        public bool isCompleted;
    }
}
