/*
 * Covers visitors in the kitchen by counting their wait, disappointment, leave and payment
 * messages. On level 7 the first visitor is expected to take a spawn point, order a pancake and
 * lose patience after about 6 s. It then leaves without paying. On level 1 a visitor is expected
 * to keep waiting well past its 24 s patience.
 */
using Core;
using Game.Kitchen.Visitors;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>Job: visitors (level 7: two visitors, one pancake each, 6 s of patience, walking at 4).</summary>
    public class VisitorsTests : KitchenFixture
    {
        private int waiting, disappointed, left, paid;

        private void Watch()
        {
            // Counters are reset before the listeners are added; paid sums the amounts sent with
            // VISITOR_PAYED.
            waiting = disappointed = left = paid = 0;
            Messenger.AddListener("VISITOR_WAITS", () => { waiting++; });
            Messenger.AddListener("VISITOR_DISSAPOINTED", () => { disappointed++; });
            Messenger.AddListener("VISITOR_LEAVED", () => { left++; });
            Messenger<int>.AddListener("VISITOR_PAYED", money => { paid += money; });
        }

        [Test]
        public void AVisitorWalksInOrdersWaitsOutItsPatienceAndLeavesDisappointed()
        {
            CookPancakes();
            StartKitchen("7");
            Watch();

            // Waits up to 600 steps (20 s) for the first visitor to start waiting.
            StepUntil(() => waiting == 1, 600);
            var visitor = Object.FindObjectOfType<Visitor>();
            // Some spawn point must be taken and sit exactly where the visitor stands.
            Assert.IsTrue(System.Array.Exists(Object.FindObjectsOfType<VisitorSpawnPoint>(), p => !p.free && p.position == visitor.transform.position));
            Assert.IsTrue(visitor.HasProductInOrder(pancake));

            // Five of the six seconds of patience pass without disappointment; it must come within
            // 40 more steps.
            Step(5 * 30);
            Assert.AreEqual(0, disappointed);
            StepUntil(() => disappointed == 1, 40);
            StepUntil(() => !visitor.gameObject.activeSelf, 900);

            // With nothing served, every visitor who left must be a disappointed one, and nothing
            // is paid.
            Assert.AreEqual(disappointed, left, "everyone who left was disappointed");
            Assert.AreEqual(0, paid);
        }

        /// <summary>Up to level 6 the patience timer starts over: level 1's visitor (24 s) is still there after 40 s.</summary>
        [Test]
        public void OnTheFirstLevelsAVisitorOutOfPatienceStaysWaiting()
        {
            CookPancakes();
            StartKitchen("1");
            Watch();
            StepUntil(() => waiting == 1, 900);

            // Forty seconds, well past the 24 s patience, leave the visitor waiting with its
            // order.
            Step(40 * 30);

            Assert.AreEqual(0, disappointed);
            Assert.AreEqual(0, left);
            Assert.IsTrue(Object.FindObjectOfType<Visitor>().HasProductInOrder(pancake));
        }
    }
}
