/*
 * Chapter record loaded from the "DChapters" JSON config, holding the chapter's task count, two
 * milestone task numbers and its rewards.
 */
using Core.Data;
using Game.Rewards;
using GameKit.Data;
using Newtonsoft.Json;

namespace Game.Tasks.Data {
  [JsonConfig("DChapters")]
  [System.Serializable]
  public class DChapters : IDataObject {
    [JsonProperty("id")] 
    private string _id;
    
    [JsonIgnore]
    public string UniqueID {
      get { return _id; }
      set { _id = value; }
    }
    
    [JsonProperty("TasksCount")]
    public int TasksCount;
    
    /// <summary>
    /// TaskPostActions compares the finishing task's number in the chapter with RewardOneTask,
    /// RewardTwoTask and TasksCount; a match on any of them takes the chapter-reward branch.
    /// </summary>
    [JsonProperty("RewardOneTask")]
    public int RewardOneTask;
    [JsonProperty("RewardTwoTask")]
    public int RewardTwoTask;
    
    [JsonProperty("reward")]
    public DReward[] Rewards { get; private set; }
  }
}
