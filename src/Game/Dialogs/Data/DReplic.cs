using GameKit.Data;
using Core.Data;
using UnityEngine;

namespace Game.Dialogs.Data
{
    /// <summary>
    /// One dialog line; its TextId is both the record id and the localization key of the text.
    /// </summary>
    [System.Serializable]
    [JsonConfig("DRepicTable", false)]
    public class DReplic : IDataObject
    {
        /// <summary>
        /// A task starts after the end of this replica
        /// </summary>
        public string TaskId;

        /// <summary>
        /// Expected to look like "&lt;dialogId&gt;_&lt;n&gt;" so KicthenDialog can look it up.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("TextId")]
        private string _textReplicId;

        public string UniqueID
        {
            get
            {
                return _textReplicId;
            }
        }

        /// <summary>
        /// ID character name in localize table
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Character_name")]
        public string ActorNameKeyID;

        /// <summary>
        /// character's picture. Dialog replik change his picture
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Character_image")]
        public string ActorSprite;

        /// <summary>
        /// Position of character in replik. Left or Right
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Position_image")]
        public string Position;

        /// <summary>
        /// Whether the dialog shows a reward card for this replica.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ShowReward")]
        public bool ShowRewardCard;
    }
}
