/*
 * Drives the city's streaming build through the CityTest base's loader, camera and layout. Each
 * test starts either with StartCity or with a manual scene load followed by Init. Frames then run
 * until IsFinishBuildScene. The checks cover where objects are placed and under which parents, and
 * how objects go back to the pool and are reused as the camera moves when `_showAlways` is off.
 * They also cover the move threshold below which nothing rescans, and how an unknown prefab key or
 * object id is logged. FlyTo waits for the camera's arrival callback and then gives the loader two
 * more frames.
 */
using Game.CityScene.Loading;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>Job: the city streaming build (ObjectsLoader with the city layout, ObjectsPool, loading area).</summary>
    public class CityBuildTests : CityTest
    {
        [Test]
        public void TheLayoutIsPlacedFromTheBundlePrefabsOnceTheCameraIsAtTheKitchen()
        {
            StartCity();

            Assert.IsTrue(cityCamera.CameraIsReady);
            Assert.AreEqual(new Vector3(4, 3, -10), cityCamera.transform.position, "the camera flew to the kitchen first");
            var tree = Placed("Tree");
            Assert.IsNotNull(tree);
            Assert.AreEqual("Pancakes", tree.parent.name);
            Assert.AreEqual("City", tree.parent.parent.name);
            Assert.AreEqual(new Vector3(3.5f, 2.5f, 0), tree.localPosition);
            var sprite = tree.GetComponent<SpriteRenderer>();
            // The flip and the sorting order of 7 come from the layout entry for the tree.
            Assert.IsTrue(sprite.flipX);
            Assert.AreEqual(7, sprite.sortingOrder);
            // A device with 1 GB of graphics memory shows the whole layout once the build is done.
            Assert.IsNotNull(Placed("House"));
            Assert.AreEqual(new Vector3(2, 2, 1), Placed("House").localScale);
            Assert.AreEqual(new Vector3(15, 11, 0), loader.GetObjectPosition("House"));
            Assert.IsEmpty(errors);
        }

        [Test]
        public void OnASmallerDeviceObjectsStreamInAndBackToThePoolAsTheCameraMoves()
        {
            SceneManagerLoad();
            // `_showAlways` is turned off before Init, so the loader places only what is in view
            // rather than the whole layout.
            Set(loader, "_showAlways", false);
            loader.Init();
            // The wait gives up after 200 frames.
            StepUntil(() => loader.IsFinishBuildScene, 200);
            var tree = Placed("Tree");
            Assert.IsNotNull(tree);
            Assert.IsNull(Placed("House"), "the first load places only what the camera sees");

            FlyTo(new Vector3(15, 11, 0));
            Assert.IsNotNull(Placed("House"));
            // Leaving the view deactivates the tree and moves it under the ObjectsPool parent.
            Assert.IsFalse(tree.gameObject.activeSelf, "out of view it goes back to the pool");
            Assert.AreEqual("ObjectsPool", tree.parent.name);

            FlyTo(new Vector3(4, 3, 0));
            // The same instance comes back under its layout parent; no new copy is made.
            Assert.AreSame(tree, Placed("Tree"), "and is reused when it comes back into view");
            Assert.AreEqual("Pancakes", tree.parent.name);
            Assert.IsEmpty(errors);
        }

        [Test]
        public void MovesBelowTheStepAndMovesBeforeTheLayoutArrivesChangeNothing()
        {
            SceneManagerLoad();
            Set(loader, "_showAlways", false);
            // Before Init nothing is parsed: a camera move places nothing and fails nothing.
            cityCamera.transform.position = new Vector3(15, 11, -10);
            Step(2);
            Assert.IsNull(Placed("House"));
            loader.Init();
            StepUntil(() => loader.IsFinishBuildScene, 200);
            var tree = Placed("Tree");

            // Less than updateMoveStep (0.02) is jitter: no rescan even where the tree would leave the view.
            Set(loader, "updateMoveStep", 5f);
            // This 4-unit move in x is below the raised step of 5, so the tree stays placed.
            FlyTo(new Vector3(8, 3, 0));
            Assert.AreSame(tree, Placed("Tree"));
            Assert.IsEmpty(errors);
        }

        [Test]
        public void AnUnknownPrefabIsLoggedAndSkippedAndAnUnknownIdHasNoPosition()
        {
            // Rewrites the quoted id in the layout text, so the loader meets a prefab key it has
            // no prefab for.
            layout = layout.Replace("\"House\"", "\"Castle\"");
            StartCity();

            Assert.IsNotNull(Placed("Tree"));
            Assert.IsNull(Placed("Castle"));
            Assert.That(errors, Has.Some.Contains("Not found prefab by key = Castle"));
            // An id that is not in the layout gives Vector3.zero and logs an error; it does not
            // throw.
            Assert.AreEqual(Vector3.zero, loader.GetObjectPosition("Fountain"));
            Assert.That(errors, Has.Some.Contains("Not found object on scene by id Fountain"));
        }

        private void SceneManagerLoad()
        {
            // One frame after the load lets the scene objects wake. Init is still left to the
            // caller.
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scene);
            Step();
        }

        private void FlyTo(Vector3 point)
        {
            // The flight may take up to 120 frames. Two further frames let the loader react to the
            // final position before the caller asserts.
            var arrived = false;
            cityCamera.MoveTo(point, () => arrived = true);
            StepUntil(() => arrived, 120);
            Step(2);
        }
    }
}
