using System.Collections.Generic;
using Core.Data;
using Game;
using Game.CityScene;
using Game.CityScene.Customization;
using Game.Profiles;
using Game.Tasks;
using Game.Tasks.Data;
using NUnit.Framework;
using Spine.Unity;
using UI.UIEffects;
using UnityEngine;

namespace Tests
{
    /// <summary>Job: the quest book's customization post-action, as task 1 ("cafe_1") runs it.</summary>
    public class TaskCustomizationTests : CityTest
    {
        private const string Cafe = "1 (cafe)";
        private Sprite ruined;
        private Sprite built;

        [SetUp]
        public void CafeStart()
        {
            // "cafe_1" names the object "1" under the "cafe" segment: ObjectsLoader suffixes a stateful object's name
            // with the restaurant its path holds.
            Resources.Load<GameObject>("GameState").GetComponent<GameState>().RestaurantNames = new[] { "Pancakes", "Bakery", "cafe" };
            layout = @"{ ""parents"": [ { ""name"": ""City"", ""position"": [0, 0, 0] },
                           { ""name"": ""cafe"", ""position"": [0, 0, 0], ""parent"": ""City"" } ],
  ""objects"": [ { ""prefabName"": ""1"", ""parent"": ""cafe"", ""position"": [6, 4, 0], ""gposition"": [6, 4, 0],
    ""scale"": [2, 2, 1], ""flipX"": false, ""flipY"": false, ""renderingOrder"": 3, ""isIsometricObject"": false,
    ""isRotatingObject"": false, ""tag"": """", ""minX"": 5, ""minY"": 3, ""maxX"": 7, ""maxY"": 5 } ] }";
            ruined = Look("cafe_ruined");
            built = Look("cafe_built");
            var cafe = SpritePrefab("1");
            Set(cafe.AddComponent<StatefulObject>(), "_states", new List<Sprite> { ruined, built });
            Set(cafe.GetComponent<StatefulObject>(), "_defaultState", "cafe_ruined");
            cityPrefabs.Add(cafe);
            AddBuildingEffects();
        }

        protected override void BuildScene()
        {
            base.BuildScene();
            AddFlyEffects();
        }

        /// <summary>
        /// Task 1's customization "cafe_1" (one state: Building into "cafe_built", no build time): completing the task
        /// flies the camera to the cafe, raises scaffolding, saves the new state, and hands on to the next post-actions
        /// (this scene has no quest book, so the chain's last step only logs).
        /// </summary>
        [Test]
        public void CompletingTaskOneBuildsTheCafeAndSavesItsState()
        {
            StartCity();
            var cafe = Placed(Cafe);
            Assert.AreEqual(ruined, cafe.GetComponent<SpriteRenderer>().sprite);

            GameState.main.TasksController.CompleteTask(new Task(DataManager.Data.ById<DTask>("1")));
            Assert.IsTrue(Core.UI.PopupController.main.blockUITouch);
            StepUntil(() => !Core.UI.PopupController.main.blockUITouch, 120);

            AreNear(new Vector3(6, 4, -10), cityCamera.transform.position, "the camera showed the cafe");
            Assert.IsNotNull(cafe.Find("Scaffolding"), "the Building state raises scaffolding");
            Assert.AreEqual(1, Profile.main.GetObjectState(Cafe));
            Assert.IsNull(InGameTimers.main.GetTimer(Cafe + "_Timer"), "a state without time starts no build timer");
            Assert.IsTrue(GameState.main.TasksController.IsTaskCompleted("1"), "the chain went on to complete the task");
            SetStatic(typeof(Profile), "_main", null);
            Assert.AreEqual("cafe_built", Profile.main.GetObjectStateName(Cafe));
        }
    }
}
