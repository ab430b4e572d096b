/*
 * Builds level objects from an IDLevel, with a low-skill config flag, then Done.
 */
using Game.Data.Levels;

namespace Game.Levels.Building
{
    public interface ILevelCreatorObjects
    {
        ILevelObjects BuildKicthenObjects(IDLevel level, bool isLowSkillConfig);
        void Done();
    }
}
