/*
 * Checks that starting level 1 builds the kitchen from the fixture's settings. The pan sits at its
 * layout place, the table sprite is present, the trash bin stands at the kitchen's position, there
 * are two spawn points, and a LevelController is on the builder.
 */
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using Game.Levels;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class KitchenBuildTests : KitchenFixture
    {
        [Test]
        public void TheKitchenOfTheCurrentLevelIsBuiltWithItsBoughtUpgrades()
        {
            StartKitchen();

            var stove = Object.FindObjectOfType<IngredientBowl>();
            Assert.AreEqual("pan", stove.name);
            Assert.AreEqual(new Vector3(-1, -1, 0), stove.transform.localPosition);
            Assert.AreEqual(5, stove.productPrice);
            Assert.IsNotNull(GameObject.Find("table_top"));
            // The fixture's Vector2 trashBinPosition (3, -2) shows up as a world position with z
            // 0.
            Assert.AreEqual(new Vector3(3, -2, 0), Object.FindObjectOfType<TrashBin>().transform.position);
            Assert.AreEqual(2, Object.FindObjectsOfType<VisitorSpawnPoint>().Length);
            Assert.IsNotNull(builder.GetComponent<LevelController>());
        }
    }
}
