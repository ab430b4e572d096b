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
    /// <summary>Job: the quest book's customization post-action, as task 1 ("Pancakes_Cafe") runs it.</summary>
    public class TaskCustomizationTests : CityTest
    {
        private const string Cafe = "Cafe (Pancakes)";
        private Sprite ruined;
        private Sprite built;

        [SetUp]
        public void CafeStart()
        {
            // "Pancakes_Cafe" names the object "Cafe" under the "Pancakes" segment: ObjectsLoader suffixes a stateful
            // object's name with the restaurant its path holds.
            layout = @"{ ""parents"": [ { ""name"": ""City"", ""position"": [0, 0, 0] },
                           { ""name"": ""Pancakes"", ""position"": [0, 0, 0], ""parent"": ""City"" } ],
  ""objects"": [ { ""prefabName"": ""Cafe"", ""parent"": ""Pancakes"", ""position"": [6, 4, 0], ""gposition"": [6, 4, 0],
    ""scale"": [2, 2, 1], ""flipX"": false, ""flipY"": false, ""renderingOrder"": 3, ""isIsometricObject"": false,
    ""isRotatingObject"": false, ""tag"": """", ""minX"": 5, ""minY"": 3, ""maxX"": 7, ""maxY"": 5 } ] }";
            ruined = Look("cafe_ruined");
            built = Look("cafe_built");
            var cafe = SpritePrefab("Cafe");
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
        /// Task 1's customization "Pancakes_Cafe" (one state: Building into "cafe_built", no build time): completing the task
        /// flies the camera to the cafe, raises scaffolding, saves the new state, and hands on to the next post-actions:
        /// the task is completed and its next dialog asked for (this scene has no dialog or quest book, so those only log).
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
            Assert.AreEqual("Dialog2", Profile.main.notFinishDialog, "then its next dialog, locked until the task is done, is asked for");
            SetStatic(typeof(Profile), "_main", null);
            Assert.AreEqual("cafe_built", Profile.main.GetObjectStateName(Cafe));
        }
    }
}
