/*
 * Serializable chapter progress record; DataMember names set the stored keys, so renaming fields
 * is harmless, but changing those names leaves existing stored values unmapped.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Profiles
{
    [Serializable]
    [DataContract]
    public struct ChapterProgress
    {
        [DataMember(Name = "kvd51asff333")] public string ChapterId;
        [DataMember(Name = "kasff333")] public int CurrentTaskNumber;
        [DataMember(Name = "h234j8c")] public bool ReciveFirst;
        [DataMember(Name = "dv143vsdgh5")] public bool ReciveSecond;
        [DataMember(Name = "fse4365")] public bool FinishedChapter;
    }
}
