/*
 * Builds a small city scene by hand and checks each ambience effect after some frames have run.
 * The scene has a rotating house with a shadow child, an isometric tile that snaps to a grid, a
 * three-point walker route and a parallax background layer. Every piece is created inactive and
 * configured through Set, then switched on together with the day/night cycle. Frames are stepped
 * until the walker reaches the route's end. The test then checks the chosen sprites, sorting
 * orders, snapping, sorting layer, parallax offset and the time-driven values on the shared
 * materials.
 */
using System.Collections.Generic;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using Game.CityScene;
using Game.CityScene._3DIsometric;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>City ambience: the scene's day/night, parallax, isometric sorting, rotating props and walkers.</summary>
    public class CityAmbienceTests : GameTest
    {
        /// <summary>
        /// Creates a sprite over a blank texture that is `width` wide and 100 high, with a centred
        /// pivot. The sprite is named because the assertions compare sprite names, not references.
        /// </summary>
        static Sprite MakeSprite(string name, int width = 100)
        {
            var sprite = Sprite.Create(new Texture2D(width, 100), new Rect(0, 0, width, 100), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static Material MakeMaterial()
        {
            return new Material(Shader.Find("CityScene/Sprite"));
        }

        /// <summary>
        /// The object starts inactive, so any component added afterwards can have its fields set
        /// before it wakes. The parent is attached with worldPositionStays false, so the child
        /// keeps its local position.
        /// </summary>
        static GameObject MakeRendered(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        /// <summary>
        /// The cycle gets three separate materials on the CityScene/Sprite shader and two empty
        /// gradients. It stays inactive until the caller switches it on.
        /// </summary>
        static DayNigthCircle MakeDayNight()
        {
            return MakeInactive<DayNigthCircle>("DayNight", null,
                "_objectMaterial", MakeMaterial(), "_shadowMaterial", MakeMaterial(), "_lightMaterial", MakeMaterial(),
                "_mainColorForNigth", new Gradient(), "_darkPartsColorForNigth", new Gradient());
        }

        /// <summary>A rotating house with its shadow child, as the cityscene bundle places it.</summary>
        static GameObject MakeHouse(float y)
        {
            var house = MakeRendered("house", null);
            house.transform.position = new Vector3(0, y, 0);
            // The shadow renderer is the house's first child. The test finds it again with
            // GetChild(0).
            MakeRendered("Renderer_sh", house.transform).SetActive(true);
            var iso = house.AddComponent<IsometricObject>();
            Set(iso, "_offset", 5);
            Set(iso, "_shadowSprites", new List<Sprite> { MakeSprite("house_sh_R"), MakeSprite("house_sh_L") });
            Set(iso, "_selfShadowSprites", new List<Sprite>());
            Set(iso, "_lightSprites", new List<Sprite>());
            var rotating = house.AddComponent<RotatingObject>();
            Set(rotating, "_rotation", ObjectRotation.Left);
            Set(rotating, "_sprites", new[] { MakeSprite("house_L"), MakeSprite("house_R") });
            return house;
        }

        [Test]
        public void CityAmbienceRunsInTheLoop()
        {
            var house = MakeHouse(-3.27f);
            var tile = MakeRendered("tile", null);
            tile.transform.position = new Vector3(1.3f, 0.2f, 4f);
            var isoTile = tile.AddComponent<IsometricTile>();
            // With a 0.5 snap, the tile at (1.3, 0.2, 4) is expected at (1.5, 0, 0): x rounds to
            // the nearest half, y drops to 0, and z is flattened to 0.
            Set(isoTile, "_snapEnabled", true);
            Set(isoTile, "_snapValue", 0.5f);

            var route = new GameObject("route");
            route.SetActive(false);
            // The route is p0 at the origin, p1 at (2, 0, 0) and p2 at (2, 3, 0). The walker moves
            // at speed 2 and drives its own transform.
            new GameObject("p0").transform.SetParent(route.transform, false);
            var p1 = new GameObject("p1");
            p1.transform.SetParent(route.transform, false);
            p1.transform.position = new Vector3(2, 0, 0);
            var p2 = new GameObject("p2");
            p2.transform.SetParent(route.transform, false);
            p2.transform.position = new Vector3(2, 3, 0);
            route.AddComponent<Waypoints>();
            var walker = MakeInactive<WaypointsSeeker>("walker", null, "speed", 2f);
            walker._seeker = walker.transform;

            var cameraObject = new GameObject("CityCamera");
            var parallaxCamera = cameraObject.AddComponent<ParallaxCamera>();
            var background = MakeInactive<ParallaxBackground>("Background", null, "_parallaxCamera", parallaxCamera);
            var hills = MakeRendered("hills", background.transform);
            // The hills sprite is 100000 wide, far wider than the view.
            hills.GetComponent<SpriteRenderer>().sprite = MakeSprite("hills", 100000);
            var layer = hills.AddComponent<ParallaxLayer>();
            Set(layer, "_horizontalParallaxFactor", 0.5f);

            foreach (var go in new[] { house, tile, route, walker.gameObject, hills, background.gameObject }) go.SetActive(true);
            var dayNight = MakeDayNight();
            dayNight.gameObject.SetActive(true);
            // One frame runs with the camera at the origin before it moves to x 1. Everything has
            // woken before the camera moves, and the parallax offset is then expected at 1 × 0.5 =
            // 0.5.
            Step();
            cameraObject.transform.position = new Vector3(1, 0, 0);
            // The wait compares positions with Vector3 ==. The route's points all have z 0, yet
            // the expected end has z −3.
            StepUntil(() => walker.transform.position == new Vector3(2, 3, -3));

            var houseRenderer = house.GetComponent<SpriteRenderer>();
            var shadow = house.transform.GetChild(0).GetComponent<SpriteRenderer>();
            Assert.AreEqual("house_L", houseRenderer.sprite.name);
            Assert.AreEqual(37, houseRenderer.sortingOrder);
            Assert.AreEqual(35, shadow.sortingOrder);
            Assert.AreEqual("house_sh_L", shadow.sprite.name);
            Assert.AreEqual(new Vector3(1.5f, 0f, 0f), tile.transform.position);
            Assert.AreEqual("CityScene_Ground", tile.GetComponent<SpriteRenderer>().sortingLayerName);
            Assert.AreEqual(0.5f, hills.transform.localPosition.x, 1e-4);
            // The house, its shadow and the tile share the cycle's material copies, which move with time.
            Assert.AreSame(tile.GetComponent<SpriteRenderer>().sharedMaterial, houseRenderer.sharedMaterial);
            // PingPong folds Time.time into 0–10, so t lies in 0–1. For example, at Time.time 13
            // PingPong gives 7 and t is 0.7. The red scale is then 1.14 and the shadow alpha 0.3.
            var t = Mathf.PingPong(Time.time, 10f) / 10f;
            Assert.AreEqual(1 + t * 0.2f, houseRenderer.sharedMaterial.GetFloat("_RChannelScale"), 1e-4);
            Assert.AreEqual(1 - t, shadow.sharedMaterial.GetFloat("_Alpha"), 1e-4);
        }
    }
}
