/*
 * Enumerable visitor store with PushVisitor, PopVisitor and a hasVisitors flag.
 */
using System.Collections.Generic;

namespace Game.Kitchen.Visitors
{
    public interface IVisitorsBuffer : IEnumerable<IVisitor>
    {
        IVisitor    PopVisitor();
        bool        hasVisitors { get; }
        void        PushVisitor (IVisitor visitor);
    }
}
