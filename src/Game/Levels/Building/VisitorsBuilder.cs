/*
 * Instantiates one inactive Visitor per prefab and sets on each the order wait time, the tip
 * amount, and exit positions just beyond the main camera's left and right edges. Build stores both
 * values in fields before the loop because InstantiateVisitor reads them from there.
 */
using Game.Kitchen.Visitors;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Levels.Building
{
    public class VisitorsBuilder
    {
        private List<GameObject> visitorsPrefabs;

        private float tip;
        private float waitTime;

        public VisitorsBuilder(List<GameObject> visitors)
        {
            visitorsPrefabs = visitors;
        }

        public IVisitor[] Build(float waitOrderTime, float tipamount)
        {
            IVisitor[] result = new IVisitor[visitorsPrefabs.Count];

            tip = tipamount;
            waitTime = waitOrderTime;

            Camera camera = Camera.main;

            for (int i = 0; i < visitorsPrefabs.Count; i++)
            {
                // Each prefab needs a Visitor component; GetComponent returns null otherwise.
                var prefab = visitorsPrefabs[i].GetComponent<Visitor>();
                result[i] = InstantiateVisitor(prefab, camera);
            }

            return result;
        }

        private Visitor InstantiateVisitor(Visitor prefab, Camera camera)
        {
            var visitor = Object.Instantiate(prefab);
            visitor.gameObject.SetActive(false);

            // Viewport points (0,0) and (1,0) are the camera's bottom-left and bottom-right
            // corners in world space.
            var bottomLeft = camera.ViewportToWorldPoint(new Vector2(0, 0));
            var bottomRight = camera.ViewportToWorldPoint(new Vector2(1, 0));

            // Exits sit half a visitor width past each edge so the visitor is fully off screen;
            // for example, a right edge at x 5 with width 2 gives an exit at x 6.
            visitor.SetExitPositions(bottomRight.x + visitor.width * 0.5f, bottomLeft.x - visitor.width * 0.5f);
            visitor.waitForOrderCooldown = waitTime;
            visitor.tipAmount = tip;

            return visitor;
        }
    }
}
