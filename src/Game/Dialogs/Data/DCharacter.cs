/*
 * Holds one character: an ID read from JSON "ID" and exposed as UniqueID, plus the sprites that
 * dialog replicas pick from by sprite name.
 */
using GameKit.Data;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Dialogs.Data
{
    [Serializable]
    public class DCharacter : IDataObject
    {
        [SerializeField, Newtonsoft.Json.JsonProperty("ID")]
        string _id;

        [JsonIgnore]
        public string UniqueID
        {
            get { return _id;}
            set {_id = value;}
        }

        public List<Sprite> CharacterIcons;
    }
}
