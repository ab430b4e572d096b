/*
 * Counts dishes taken in a chain, where each take must come before a cooldown timer runs out.
 * ProductTaken raises the count, pays a reward from ComboSettings once the count reaches
 * MIN_COMBO_LEVEL, and restarts the chain timer with a length that depends on the new count. Timer
 * ticks drain the view's progress bar, and when the timer finishes the count resets to zero.
 * Reaching MAX_COMBO_LEVEL zeroes the count at once and ends the combo through a short 0.5 s
 * timer. Init must run before Start, because Start writes to the view; Start registers for pause
 * callbacks and Stop unregisters them.
 */
using Core;
using UnityEngine;
using Game.Timing;
using Game.Audio;
using Core.Analytics.Metrica.Data;

namespace Game.Levels
{
[RequireComponent(typeof(ComboSoundsHelper))]
public class ComboCounter : BaseGameEntity, IPausable, IComboCounter
{
    private ComboSettings comboSettings;
    /// <summary>
    /// Is a count of taken dish
    /// </summary>
    private int currentCountDish;
    /// <summary>
    /// Id of current timer
    /// </summary>
    private int currentChainTimer = -1;
    private ComboSoundsHelper soundPlayer;
    private ILevelView view;
    private MetricaComboData metricaComboData;
    /// <summary>
    /// Running total of every combo reward paid by AddRewardForCombo during this counter's life.
    /// </summary>
    public int totalReward { get; private set; }

    public void Init(ComboSettings comboSettings, ILevelView view, MetricaComboData metricaComboData)
    {
        this.comboSettings = comboSettings;
        this.view = view;
        this.metricaComboData = metricaComboData;
    }

    public void Start()
    {
        this.view.comboLevel = 0;
        this.soundPlayer = this.GetComponent<ComboSoundsHelper>();
        PauseHandler.RegisterPausable(this);
    }

    /// <summary>
    /// Returns the chain length once it reaches MIN_COMBO_LEVEL, and -1 before that. For example,
    /// the third dish in time gives count 3, pays rewards[0] and returns 3; the first two dishes
    /// return -1.
    /// </summary>
    public int ProductTaken()
    {
        IncreaseComboLevel();
        CheckRewardCombo();

        int combolevel = currentCountDish >= ComboSettings.MIN_COMBO_LEVEL ? currentCountDish : -1;

        // Runs after the count is raised, so the cooldown it picks is the one for the new combo
        // level.
        this.ResetTimer();
        CheckMaxComboLevel(combolevel);

        return combolevel;
    }

    private void CheckMaxComboLevel(int combolevel)
    {
        // A -1 result never passes this check. At 5 the count drops to 0 right away, but the view
        // keeps showing 5 until the 0.5 s timer's finish callback resets it.
        if (combolevel >= ComboSettings.MAX_COMBO_LEVEL)
        {
            TimeManager.main.StopTimer(this.currentChainTimer);
            currentCountDish = 0;
            currentChainTimer = TimeManager.main.StartTimer(0.5f, null, this.FinishComboByTimer);
        }
    }

    private void IncreaseComboLevel()
    {
        // The clamp caps the count at MAX_COMBO_LEVEL; after the max check zeroes it, the next
        // take starts again from 1.
        currentCountDish = Mathf.Clamp(currentCountDish + 1, 0, ComboSettings.MAX_COMBO_LEVEL);
        soundPlayer.PlaySoundForComboLevel(currentCountDish);
        view.comboLevel = currentCountDish;
        // The bar is refilled on every take; TickComboTimer then drains it as the cooldown runs.
        this.view.comboProgress = 1f;
    }

    private void CheckRewardCombo()
    {
        if (currentCountDish >= ComboSettings.MIN_COMBO_LEVEL)
        {
            AddRewardForCombo(currentCountDish);
            this.metricaComboData.AddComboLevel(currentCountDish);
        }
    }

    private void ResetComboLevel()
    {
        currentCountDish = 0;
        // The count is always reset, but the view is only touched when one has been supplied.
        if (view != null)
        {
            view.comboLevel = currentCountDish;
            this.view.comboProgress = 0f;
        }
    }

    private void AddRewardForCombo(int comboLevel)
    {
        int reward = comboSettings.GetRewardFor(comboLevel);
        this.totalReward += reward;
        this.metricaComboData.AddComboReward(reward);
        this.Notify<int>("COMBO_REWARD_PAYED", reward);
    }

    private void ResetTimer()
    {
        if (this.currentChainTimer > -1)
        {
            TimeManager.main.StopTimer(this.currentChainTimer);
        }
        // Starts a new timer whose id is kept so Stop, OnPause and OnResume can reach it; the old
        // one is stopped first so two timers never race to finish the chain.
        this.currentChainTimer = TimeManager.main.StartTimer(comboSettings.GetCooldownTime(currentCountDish), this.TickComboTimer, this.FinishComboByTimer, false);
    }

    private void TickComboTimer(float timeLeftToEnd, float percentLeftToEnd)
    {
        this.view.comboProgress = percentLeftToEnd;
    }

    private void FinishComboByTimer()
    {
        // The id is cleared after finishing, so a later pause, resume or stop skips a timer that
        // has already ended.
        if (currentChainTimer != -1)
        {
            ResetComboLevel();
            currentChainTimer = -1;
        }
    }

    public void Stop()
    {
        if (currentChainTimer != -1)
        {
            TimeManager.main.StopTimer(this.currentChainTimer);
        }

        // Stop also sets the id to -1, so later pause callbacks and FinishComboByTimer do nothing.
        PauseHandler.UnregisterPausable(this);
        currentChainTimer = -1;
    }

    public void OnPause()
    {
        if (currentChainTimer != -1)
            TimeManager.main.PauseTimer(this.currentChainTimer);
    }

    public void OnResume()
    {
        if (currentChainTimer != -1)
            TimeManager.main.ResumeTimer(this.currentChainTimer);
    }
}

[System.Serializable]
public class ComboSettings
{
    [Tooltip("Count of dishes when combo will began")]
    public const int MIN_COMBO_LEVEL = 3;
    [Tooltip("Max count of combo")]
    public const int MAX_COMBO_LEVEL = 5;
    [Tooltip("Rewards for combo. Reward gave when user rich  MIN_COMBO_LEVEL")]
    [Newtonsoft.Json.JsonProperty("Reward")]
    public int[] rewards;
    [Tooltip("Cooldown of comboTimer. Depends of user comboLevel")]
    [Newtonsoft.Json.JsonProperty("Cooldown")]
    public float[] timeBetweenDishes;

    public ComboSettings() { }

    public ComboSettings(int[] rewards, float[] timeBetweenDishes)
    {
        this.rewards = rewards;
        this.timeBetweenDishes = timeBetweenDishes;
    }

    public int GetRewardFor(int comboLevel)
    {
        // Maps the combo level to a reward slot offset by MIN_COMBO_LEVEL. For example, level 3
        // gives index 0 and level 5 gives index 2; levels below 3 pay 0.
        int index = comboLevel - MIN_COMBO_LEVEL;
        if (index < 0)
            return 0;
        // A level past the end of the array reuses the last reward.
        index = Mathf.Min(index, rewards.Length - 1);
        return rewards[index];
    }

    internal float GetCooldownTime(int comboLevel)
    {
        // Index is level minus one, clamped to the array. For example, with three cooldowns, level
        // 0 or 1 uses [0] and level 5 uses [2].
        int index = Mathf.Clamp(comboLevel - 1, 0, timeBetweenDishes.Length - 1);
        return timeBetweenDishes[index];
    }
}
}
