/*
 * String keys for game events, grouped by area: kitchen, visitors, products, cooking, level flow,
 * currencies, quests, dialogs, upgrades and win or loss conditions. Each value is spelled exactly
 * like its constant's name. Anything that compares keys matches on these strings, spellings
 * included. Editing a value changes what it matches, while renaming only the constant does not.
 */
using Core.Analytics.Metrica;

public static class GameEvent
{
    public const string KITCHEN_ACTIVATED = "KITCHEN_ACTIVATED";

    /// <summary>
    /// Visitor lifecycle keys: waiting, leaving, paying and liking.
    /// </summary>
    public const string VISITOR_WAITS = "VISITOR_WAITS";
    public const string VISITOR_LEAVED = "VISITOR_LEAVED";
    public const string VISITOR_PAYED = "VISITOR_PAYED";
    public const string VISITOR_LIKED = "VISITOR_LIKED";


    /// <summary>
    /// Product movement keys: taken by a visitor, amount taken, and placed on a cooking utensil.
    /// </summary>
    public const string PRODUCT_TAKEN_BY_VISITOR = "PRODUCT_TAKEN_BY_VISITOR";
    public const string PRODUCT_TAKEN_AMOUNT = "PRODUCT_TAKEN_AMOUNT";
    public const string PUT_ON_COOKING_UTENSIL = "PUT_ON_COOKING_UTENSIL";

    public const string START_COOKING = "START_COOKING";
    public const string STOP_COOKING = "STOP_COOKING";

    /// <summary>
    /// Product loss and overflow keys; the tutorial has its own spoiled key, separate from
    /// PRODUCT_SPOILED.
    /// </summary>
    public const string PRODUCT_SPOILED = "PRODUCT_SPOILED";
    public const string TUTORIAL_PRODUCT_SPOILED = "TUTORIAL_PRODUCT_SPOILED";
    public const string TRAY_IS_FULL = "TRAY_IS_FULL";
    public const string PRODUCT_REMOVED = "PRODUCT_REMOVED";
    public const string PRODUCT_IN_TRASH = "PRODUCT_IN_TRASH";
    public const string VISITOR_DISSAPOINTED = "VISITOR_DISSAPOINTED";

    // level start, premature close, successfull close
    public const string LEVEL_START = "LEVEL_START";
    /// <summary>
    /// Resetting, stopping and continuing a level, alongside LEVEL_START above.
    /// </summary>
    public const string LEVEL_RESET = "LEVEL_RESET";
    public const string LEVEL_STOP = "LEVEL_STOP";
    public const string LEVEL_CONTINUE = "LEVEL_CONTINUE";

    public const string COMBO_REWARD_PAYED = "COMBO_REWARD_PAYED";

    
    /// <summary>
    /// One change key per user currency: coins, stars, gems and attempts.
    /// </summary>
    public const string USER_COINS_AMOUNT_CHANGED = "USER_COINS_AMOUNT_CHANGED";
    public const string USER_STARS_AMOUNT_CHANGED = "USER_STARS_AMOUNT_CHANGED";
    public const string USER_GEMS_AMOUNT_CHANGED = "USER_GEMS_AMOUNT_CHANGED";
    public const string USER_ATTEMPTS_AMOUNT_CHANGED = "USER_ATTEMPTS_AMOUNT_CHANGED";
    

    /// <summary>
    /// Quest book opening and closing, and requests to show the quest, upgrade and tutorial
    /// widgets.
    /// </summary>
    public const string QUESTBOOK_OPENED = "QUESTBOOK_OPENED";
    public const string QUESTBOOK_CLOSED = "QUESTBOOK_CLOSED";
    public const string SHOW_QUEST_WIDGET_TUTOR = "SHOW_QUEST_WIDGET_TUTOR";
    public const string SHOW_QUEST_WIDGET = "SHOW_QUEST_WIDGET";
    public const string SHOW_QUEST_DIALOG = "SHOW_QUEST_DIALOG";
    public const string SHOW_UPGRADES_WIDGET = "SHOW_UPGRADES_WIDGET";

    public const string USER_TOOK_QUESTS_REWARDS = "USER_TOOK_QUESTS_REWARDS";

    public const string QUEST_FINISH_TIMER_STARTED = "QUEST_FINISH_TIMER_STARTED";
    public const string COMPLETE_TASK_BUTTON = "COMPLETE_TASK_BUTTON";

    /// <summary>
    /// Separate keys for the start-level screen while opening, once opened, and once closed.
    /// </summary>
    public const string START_LEVEL_OPENED = "START_LEVEL_OPENED";
    public const string START_LEVEL_IS_OPENNING = "START_LEVEL_IS_OPENNING";

    public const string START_LEVEL_CLOSED = "START_LEVEL_CLOSED";

    public const string DAILY_BONUS_OPENED = "DAILY_BONUS_OPENED";

    public const string ATTEMPT_LOSE_LAST_LEVEL = "ATTEMPT_LOSE_LAST_LEVEL";

    public const string INPUT_WIDGET_OPENED = "INPUT_WIDGET_OPENED";

    //бустер в уровне
    public const string BUY_UPGRADE_IS_OPENNING = "BUY_UPGRADE_IS_OPENNING";
    /// <summary>
    /// Same in-progress and opened pairing as the start-level keys, plus a key for the purchase
    /// itself.
    /// </summary>
    public const string BUY_UPGRADE_OPENED = "BUY_UPGRADE_OPENED";
    public const string ON_BUY_UPGRADE = "ON_BUY_UPGRADE";

    /// <summary>
    /// One unlock key per named feature.
    /// </summary>
    public const string NEAT_COOKING_UNLOCKED = "NEAT_COOKING_UNLOCKED";
    public const string JAZZ_BAND_UNLOCKED = "JAZZ_BAND_UNLOCKED";
    public const string MASTER_CHEF_UNLOCKED = "MASTER_CHEF_UNLOCKED";

    public const string BOOSTER_SELECTED = "BOOSTER_SELECTED";

    //как именно победил или проиграл
    public const string DISSAPOINTED_CONDITION = "DISSAPOINTED_CONDITION";
    public const string REMOVED_CONDITION = "REMOVED_CONDITION";
    public const string SPOILED_CONDITION = "SPOILED_CONDITION";

    /// <summary>
    /// Goal and counter keys, including one for a goal that is nearly reached.
    /// </summary>
    public const string TIME_COUNTER = "TIME_COUNTER";
    public const string PRODUCTS_GOAL = "PRODUCTS_GOAL";
    public const string LIKES_GOAL = "LIKES_GOAL";
    public const string GOAL_ALMOST_COMPLETED = "GOAL_ALMOST_COMPLETED";

    /// <summary>
    /// Victory dialog open and close keys.
    /// </summary>
    public const string  VICTORY_DIALOG_OPEN = "VICTORY_DIALOG_OPEN";
    public const  string VICTORY_DIALOG_CLOSED = "VICTORY_DIALOG_CLOSED";

    public const string UPGRADE_ANIMATION_IS_OVER = "UPGRADE_ANIMATION_IS_OVER";
}
