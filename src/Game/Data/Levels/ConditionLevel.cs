using System;

namespace Game.Data.Levels
{
    /// <summary>
    /// Bit flags that can be combined; None has the value 0, so no flags set is 0. Spoiled |
    /// RemoveToTrash = 2 + 8 = 10.
    /// </summary>
    [Flags]
    public enum ConditionLevel 
    {
        None = 0,
        Spoiled = 1 << 1,
        Dissapointed = 1 << 2,
        RemoveToTrash = 1 << 3,
    }
}
