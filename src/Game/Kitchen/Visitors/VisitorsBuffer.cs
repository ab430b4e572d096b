/*
 * A pool of waiting visitors, handed out in random order, with at most four out at a time.
 * PopVisitor returns null when the pool is empty or four visitors are out. PushVisitor returns a
 * visitor and frees one slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Kitchen.Visitors
{
	public class VisitorsBuffer : IVisitorsBuffer, IEnumerable<IVisitor>
	{
		private const int MAX_POPED_VISITORS = 4;

		public bool hasVisitors
		{
			get { return visitors.Count > 0 && totalPopedVisitors < MAX_POPED_VISITORS; }
		}

		private List<IVisitor> visitors;
		private int totalPopedVisitors;

		public VisitorsBuffer(IVisitor[] visitors)
		{
			this.visitors = new List<IVisitor>(visitors);			
		}

		public IVisitor PopVisitor()
		{
			if (!hasVisitors)
			{
				return null;
			}

			return PopRandomVisitor();
		}

		private IVisitor PopRandomVisitor()
		{
			// The int overload of Range excludes the upper bound, so the index is always valid for
			// a non-empty list.
			var index = Random.Range(0, visitors.Count);
			var visitor = visitors[index];
			visitors.RemoveAt(index);

			totalPopedVisitors++;

			return visitor;
		}

		public void PushVisitor(IVisitor visitor)
		{
			visitors.Add(visitor);

			// The count is decremented on every push, so each push should match an earlier pop.
			totalPopedVisitors--;
		}

		public IEnumerator<IVisitor> GetEnumerator()
		{
			// Only visitors still waiting in the pool are enumerated, not the ones already handed
			// out.
			return visitors.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
