/*
 * Task condition that needs a star count: it is met when the player's total stars reach the
 * amount, completing it deducts that many stars, and the view shows the amount as the price.
 */
using Core.Logs;
using Game.Profiles;
using Game.Tasks.UI;
using UnityEngine;

namespace Game.Tasks {
  public class StarTaskCondition : ITaskCondition {
    private int amount;

    public StarTaskCondition(int amount) {
      this.amount = amount;
    }


    public bool IsDone() {
      // This only checks; stars are spent later in Complete. Example: with amount 5 and 7 stars
      // the condition is met, and Complete leaves 2.
      return UserResources.main.totalStars >= amount;
    }

    public void Complete() {
      CraftLog.LogTask("Task Complete -" + amount + " currency");
      UserResources.main.ChangeCurrencyAmount(Currency.Stars, -amount);
    }

    public void Visualize(ITaskView view) {
      view.SetStarPrice(amount.ToString());
    }

  }
}
