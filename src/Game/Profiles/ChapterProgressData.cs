/*
 * Serializable container for the current chapter ID and the list of chapter progress entries,
 * stored under fixed data-member names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Profiles
{
    [Serializable]
    [DataContract]
    public class ChapterProgressData
    {
        [DataMember(Name = "chmtvo3-5")] public string CurrentChapterID;
        [DataMember(Name = "k5vko4m3f")] public List<ChapterProgress> chapters = new List<ChapterProgress>();
    }
}
