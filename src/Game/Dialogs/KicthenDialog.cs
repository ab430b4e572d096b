/*
 * Turns dialog data into a queue of replicas for the dialog popup. CreateDialog builds replica IDs
 * from the dialog ID and ReplicasCount, then loads those DReplic records. Each record is wrapped
 * in a Replica that resolves the actor sprite, entrance side and task name. The constructor also
 * gathers one ActorDialogData per distinct actor and the non-empty task IDs that DialogController
 * activates when the popup closes. The head of the queue is the current replica, and NextReplic
 * drops it.
 */
using System.Collections.Generic;
using Game.Dialogs.Data;
using Game.Kitchen;
using System;
using UnityEngine;
using System.Linq;
using Core.Data;
using UI.City.Dialogs;
using Game.Tasks.Data;

namespace Game.Dialogs
{
    /// <summary>
    /// Kitchen dialog.
    /// </summary>
    public class KicthenDialog : Queue<IDialogReplic>, IDialog
    {
        /// <summary>
        /// Reads DataManager.Data on every access rather than caching it.
        /// </summary>
        static GameKit.Data.Provider.IDataStorage Data { get { return DataManager.Data; } }

        public static IDialog CreateDialog(DDialog data)
        {
            var replics = GetReplicsID(data.UniqueID, data.ReplicasCount);
            return new KicthenDialog(Data.PackById<DReplic>(replics))
            {
                ID = data.UniqueID
            };
        }

        public static string[] GetReplicsID(string dialogId, int end)
        {
            // IDs are 1-based: a dialog ID d with end 3 yields d_1, d_2, d_3, and an end of 0
            // yields an empty array.
            var replics = new string[end];
            for (var i = 0; i < replics.Length; i++)
            {
                replics[i] = dialogId + "_" + (i + 1);
            }
            return replics;
        }

        #region IDialog implementation

        public string[] StartTasks { get; private set; }

        public IDialogReplic CurrentReplic
        {
            // Returns null once the queue is empty instead of letting Peek throw.
            get { return (Count != 0) ? Peek() : null; }
        }

        public string ID { get; private set; }

        /// <summary>
        /// переходит дальше по реплики до следующей реплики либо до
        /// конца диалога
        /// </summary>
        /// <returns>если возвращает false то диалог закончен</returns>
        public bool NextReplic()
        {
            // With two replicas queued, the first call returns true and the second false. On an
            // empty queue it returns false without dequeuing.
            if (Count > 0)
            {
                Dequeue();
            }
            return Count > 0;
        }

        public ActorDialogData[] dialogDataForUI { get; private set; }

        #endregion

        public KicthenDialog(DReplic[] replics) : base(replics.Length)
        {
            // Count is still 0 here, so the dictionary starts at default capacity.
            var d = new Dictionary<string, ActorDialogData>(Count);
            foreach (var item in replics)
            {
                var replica = new Replica(item);
                Enqueue(replica);
                // The first replica of each actor supplies that actor's sprite and entrance, and
                // later replicas of the same actor don't change them.
                if (!d.ContainsKey(replica.ActorNameID))
                {
                    d.Add(replica.ActorNameID, new ActorDialogData()
                    {
                        ActorID = replica.ActorNameID,
                        ActorSprite = replica.ActorSprite,
                        Entrance = replica.Position,
                    });
                }
            }
            dialogDataForUI = d.Values.ToArray();
            // Keeps replica order and drops null or empty task IDs.
            StartTasks = replics.Select((o) => o.TaskId).Where((o) => !string.IsNullOrEmpty(o)).ToArray();
        }

        class Replica : IDialogReplic, IReplicaAction, IReplicViewSettings
        {
            DReplic _data;

            public Sprite ActorSprite { get; private set; }
            public string ActorNameID { get { return _data.ActorNameKeyID; } }
            public string ReplicTextID { get { return _data.UniqueID; } }
            public bool ShowRewardCard { get { return _data.ShowRewardCard; } }

            public string TaskId { get { return _data.TaskId; } }
            public string TaskName { get; private set; }
            public KitchenEntrance Position { get; private set; }

            public Replica(DReplic data)
            {
                _data = data;
                var character = Data.ById<DCharacter>(data.ActorNameKeyID);
                // ActorSprite stays null when the character is not found, the sprite name is
                // empty, or no icon has that name.
                if (character != null)
                {
                    ActorSprite = string.IsNullOrEmpty(data.ActorSprite) ? null :
                    character.CharacterIcons.FirstOrDefault((o) => o.name == data.ActorSprite);
                }
                // Position must name a KitchenEntrance member, matched ignoring case; other text
                // makes Enum.Parse throw.
                Position = (KitchenEntrance)Enum.Parse(typeof(KitchenEntrance), data.Position, true);
                // A null or empty TaskId skips the lookup.
                TaskName = string.IsNullOrEmpty(data.TaskId) ? null : Data.ById<DTask>(data.TaskId).name;
            }
        }
    }
}
