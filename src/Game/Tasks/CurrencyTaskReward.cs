/*
 * Currency reward used as a task reward: the CurrencyReward base supplies the granting, and this
 * class only shows the currency type and amount on a task view.
 */
using Game.Profiles;
using Game.Rewards;
using Game.Tasks.UI;

namespace Game.Tasks {
  class CurrencyTaskReward : CurrencyReward, ITaskReward {
    public CurrencyTaskReward(string type, int amount) : base(type, amount) {
    }

    public void Visualize(ITaskView view) {
      view.ShowCurrencyReward(currencyType, amount.ToString());
    }
  }
}
