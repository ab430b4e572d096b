using System;

namespace Core
{
    /// <summary>
    /// Names the Resources prefab that Singleton&lt;T&gt;.main instantiates when no instance exists.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class PrefabAttribute : Attribute
    {
        public readonly string name;

        public PrefabAttribute(string name)
        {
            this.name = name;
        }
    }
}
