using System.Collections.Generic;
using Core.Data;
using Game.CityScene;
using Game.CityScene.Customization;
using Game.Profiles;
using Game.Tasks;
using NUnit.Framework;
using Spine.Unity;
using UI;
using UI.UIEffects;
using UnityEngine;

namespace Tests
{
    /// <summary>Job: city customization (ShowCustomizePostAction, CustomizationController, StatefulObject, icons).</summary>
    public class CustomizationTests : CityTest
    {
        /// <summary>
        /// The name the loader gives the House object placed under the "Pancakes" parent.
        /// </summary>
        private const string House = "House (Pancakes)";
        private static readonly Vector3 HouseAt = new Vector3(15, 11, 0);
        private Sprite oldLook;
        private Sprite newLook;

        [SetUp]
        public void CustomizationStart()
        {
            // The house prefab of the bundle is a stateful object with its two looks.
            oldLook = Look("house_old");
            newLook = Look("house_new");
            // The template from CityTest's SetUp, which runs before this one, so the component is
            // in the bundle when BuildScene packs it.
            var house = (GameObject)cityPrefabs.Find(p => p.name == "House");
            var stateful = house.AddComponent<StatefulObject>();
            Set(stateful, "_states", new List<Sprite> { oldLook, newLook });
            // Matches the first sprite's name, so the house is placed with the old look.
            Set(stateful, "_defaultState", "house_old");
            // Must run before StartCity packs cityPrefabs into the bundle.
            AddBuildingEffects();
        }

        protected override void BuildScene()
        {
            base.BuildScene();
            AddFlyEffects();

            // The icons bundle, which SceneLoader loads for the city.
            var icons = ScriptableObject.CreateInstance<IconsCollection>();
            icons.CitySceneIcons = new List<Sprite> { Look("BuildingTimerIcon"), Look("BuildingCompleteIcon") };
            var bundle = new AssetBundle("icons");
            bundle.AddAsset("icons", icons);
            var downloads = (Dictionary<string, AssetBundle>)Get(Core.AssetsManager.AssetBundleDownloader.main, "_loadedAssetBundles");
            downloads["icons"] = bundle;
            // Loaded only after the "icons" bundle is in the downloader's table, where it is
            // looked up.
            IconsCollectionProvider.main.Load();
        }

        [Test]
        public void ATasksCustomizationBuildsTheHouseWithATimerAndIconsAndIsSaved()
        {
            StartCity();
            var house = Placed(House);
            Assert.AreEqual(oldLook, house.GetComponent<SpriteRenderer>().sprite, "placed with its default look");

            var done = false;
            var action = new ShowCustomizePostAction(new[] { "Pancakes_House" }, CustomizationController.main);
            action.DoneActionEvent += () => done = true;
            action.DoAction();
            // Touch is blocked from the start of the action until it is done.
            Assert.IsTrue(Core.UI.PopupController.main.blockUITouch);
            StepUntil(() => done, 120);
            Assert.IsFalse(Core.UI.PopupController.main.blockUITouch);

            // The camera ends on the house, at z -10.
            AreNear(HouseAt + new Vector3(0, 0, -10), cityCamera.transform.position, "the camera showed the house");
            Assert.AreEqual(1, Profile.main.GetObjectState(House));
            Assert.AreEqual("house_new", Profile.main.GetObjectStateName(House));
            Assert.IsNotNull(InGameTimers.main.GetTimer(House + "_Timer"), "the 30 s build runs");
            Assert.IsNotNull(house.Find("Scaffolding"), "scaffolding stands while it builds");
            var timerIcon = GameObject.Find("BuildingTimerIcon");
            AreNear(house.position, timerIcon.transform.position);

            // Runs enough frames for the 30 s build time to pass.
            Step(30 * 31);
            // A destroyed object is not C# null, so Unity's == is used rather than Assert.IsNull.
            Assert.IsTrue(timerIcon == null, "the timer icon goes when the build time is up");
            Assert.IsNotNull(GameObject.Find("BuildingCompleteIcon"));

            // The saved state survives a restart.
            SetStatic(typeof(Profile), "_main", null);
            Assert.AreEqual("house_new", Profile.main.GetObjectStateName(House));
            Assert.IsEmpty(errors);
        }

        [Test]
        public void AnInvisibleStateHidesTheObjectAndAStateBeyondTheLastIsRefused()
        {
            StartCity();
            var house = Placed(House).GetComponent<SpriteRenderer>();
            var customization = DataManager.Data.ById<DCustomization>("Pancakes_House");
            // From state 1, one apply moves the house to state 2, its last.
            Profile.main.SetObjectState(House, 1, "house_new");

            CustomizationController.main.ApplyCustomization(customization, false);
            Step(50);
            Assert.IsFalse(house.enabled, "an Invisible state hides the object");
            Assert.AreEqual(2, Profile.main.GetObjectState(House));
            Assert.AreEqual("", Profile.main.GetObjectStateName(House));
            Assert.IsNull(InGameTimers.main.GetTimer(House + "_Timer"), "a state without time starts no build");

            // Applied again past its last state, the controller refuses before the object is asked.
            CustomizationController.main.ApplyCustomization(customization, false);
            Step(50);
            Assert.AreEqual(2, Profile.main.GetObjectState(House));
            Assert.IsFalse(house.enabled);
            Assert.IsEmpty(errors);
        }
    }
}
