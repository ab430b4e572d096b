/*
 * Task records from the "DTasks" JSON config. Each DTask holds its conditions, reward, closing
 * dialogs, an optional name input and the customizations applied on completion, and Task wraps one
 * at runtime.
 */
using Core.Data;
using Game.Rewards;
using GameKit.Data;
using GameKit.Data.Provider;

using Game.Dialogs;
using UnityEngine;

using Newtonsoft.Json;
using System.Collections.Generic;


namespace Game.Tasks.Data {

  //Данные.
  //Представляет задание из таблицы
  [JsonConfig("DTasks")]
  [System.Serializable]
  public class DTask: IDataObject {
    [JsonProperty("ID")]
    private string _id;
    
    [JsonIgnore]
    public string UniqueID {
      get { return _id; }
      set { _id = value; }
    }

    [JsonProperty("name")] //Имя задания
    public string name { get; private set; }

    /// <summary>
    /// The conditions come from the JSON key "price"; TaskConditionsFabric turns each entry into a
    /// runtime condition.
    /// </summary>
    [JsonProperty("price")]
    public List<DTaskCondition> conditions { get; private set; }
    
    [JsonProperty("endDialog")]
    public string endDialog { get; private set; }
    
    /// <summary>
    /// With no attribute, Newtonsoft's default rules map this public field to a JSON key of the
    /// same name.
    /// </summary>
    public string NextDialog;

    [JsonProperty("reward")]
    public DReward reward { get; private set; }

    /// <summary>
    /// Any value other than None makes TaskPostActions ask for a pet or player name before the end
    /// dialog.
    /// </summary>
    [JsonProperty("InputName")]
    public InputName Input;

    [JsonProperty("icon")]
    public string icon { get; private set; }

    [JsonProperty("CustomizeID")]
    public List<string> CustomizeId;

  }

  /// <summary>
  /// В дальнейшем можно использовать иной формат условий для задания.
  /// </summary>
  [System.Serializable]
  public class DTaskCondition {
    /// <summary>
    /// TaskConditionsFabric handles only Stars; for Stars, amount is the number of stars spent.
    /// </summary>
    [JsonProperty("type")]
    public TaskConditionType type { get; private set; }

    [JsonProperty("amount")]
    public int amount { get; private set; }
  }
}
