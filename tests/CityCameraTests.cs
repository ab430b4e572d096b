/*
 * Tests the city camera through simulated touch, mouse and wheel input on the loaded scene. Each
 * Touches or Step call advances exactly one frame, so a drag spans three frames and its distance
 * is converted to world units through Px100. The tests cover one-finger panning, pinch zoom and
 * blocking under an open popup. They also cover clamping at the bounds, the bounce back from the
 * margin, inertia after a flick, mouse panning, and wheel zoom with overshoot. Finally they check
 * that MoveTo blocks input while it flies and calls back when it arrives.
 */
using Core.UI;
using UI;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>Job: the city camera (CityCamera, CameraMover, CameraZoomer, touch and mouse input).</summary>
    public class CityCameraTests : CityTest
    {
        // A pixel is orthographicSize * 2 / 1920 world units: 100 px at size 5 is 0.5208.
        private const float Px100 = 100f * 5f * 2f / 1920f;
        /// <summary>
        /// The camera is expected here, at z −10, once the city is ready.
        /// </summary>
        private static readonly Vector3 Kitchen = new Vector3(4, 3, -10);

        /// <summary>
        /// The wait gives up after 60 frames for CameraIsReady. One extra frame follows, so input
        /// starts from a settled camera.
        /// </summary>
        private void LoadCity()
        {
            SceneManager.LoadScene(Scene);
            Step();
            StepUntil(() => cityCamera.CameraIsReady, 60);
            Step();
        }

        /// <summary>
        /// Each call installs a full set of touches for one frame.
        /// </summary>
        private static void Touches(params Touch[] touches)
        {
            Input.SetTouches(touches);
            Step();
        }

        private static Touch Finger(int id, float x, float y, TouchPhase phase)
        {
            return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
        }

        /// <summary>
        /// The finger goes down at (500, 1000), moves by (dx, dy) and lifts, one frame each. The
        /// camera moves opposite to the finger, so dx −100 moves it +Px100 in x.
        /// </summary>
        private static void Drag(float dx, float dy)
        {
            Touches(Finger(0, 500, 1000, TouchPhase.Began));
            Touches(Finger(0, 500 + dx, 1000 + dy, TouchPhase.Moved));
            Touches(Finger(0, 500 + dx, 1000 + dy, TouchPhase.Ended));
        }

        [Test]
        public void AFingerPansAPinchZoomsAndAnOpenPopupStopsBoth()
        {
            LoadCity();
            AreNear(Kitchen, cityCamera.transform.position, "the camera starts over the current kitchen");

            Drag(-100, -100);
            AreNear(Kitchen + new Vector3(Px100, Px100, 0), cityCamera.transform.position, "the map follows the finger");

            // The fingers start 400 px apart and end 600 px apart, a spread of 200. Size goes from
            // 5 to 5 − 200 × 0.01 = 3 over the 15 settling frames.
            Touches(Finger(0, 300, 1000, TouchPhase.Began), Finger(1, 700, 1000, TouchPhase.Began));
            Touches(Finger(0, 200, 1000, TouchPhase.Moved), Finger(1, 800, 1000, TouchPhase.Moved));
            Touches(Finger(0, 200, 1000, TouchPhase.Ended), Finger(1, 800, 1000, TouchPhase.Ended));
            Step(15);
            Assert.AreEqual(3f, view.orthographicSize, 1e-4, "spreading 200 px zooms in by 200 * 0.01");

            PopupController.main.OpenOutOfQueue<MessagePopup>("message");
            var before = cityCamera.transform.position;
            Drag(-300, 0);
            AreNear(before, cityCamera.transform.position, "no pan under a popup");
        }

        [Test]
        public void DragsStopAtTheBoundsAndAReleaseInTheMarginBouncesBack()
        {
            LoadCity();
            // Bounds 40 x 40 around the origin; the view is 5.625 x 10, so x stays within 20 - 2.8125.
            Touches(Finger(0, 500, 1000, TouchPhase.Began));
            // A 5000 px drag is 5000 × 10 / 1920 ≈ 26 world units. That would take x from 4 to
            // about 30, but it stops at 17.1875.
            Touches(Finger(0, -4500, 1000, TouchPhase.Moved));
            Assert.AreEqual(17.1875f, cityCamera.transform.position.x, 1e-4);
            Touches(Finger(0, -4500, 1000, TouchPhase.Ended));
            Step(20);
            // The margin is the backslash (2) wide: the camera glides back to 17.1875 - 1.
            Assert.AreEqual(16.1875f, cityCamera.transform.position.x, 1e-3);

            // A flick carries on after the release by the last frame's move times the inertia.
            var start = cityCamera.transform.position;
            // Two 200 px moves to the right shift the camera 4 × Px100 to the left.
            Touches(Finger(0, 500, 1000, TouchPhase.Began));
            Touches(Finger(0, 700, 1000, TouchPhase.Moved));
            Touches(Finger(0, 900, 1000, TouchPhase.Moved));
            var released = cityCamera.transform.position;
            Assert.AreEqual(start.x - 4 * Px100, released.x, 1e-3);
            // The release point is 100 px past the last move. After ten frames the camera is
            // expected one more world unit along the same direction.
            Touches(Finger(0, 1000, 1000, TouchPhase.Ended));
            Step(10);
            Assert.AreEqual(released.x - 1, cityCamera.transform.position.x, 1e-3, "inertia carries on by the last 100 px times 0.01");
        }

        [Test]
        public void WithAMouseTheButtonPansAndTheWheelZoomsBackIntoItsBounds()
        {
            // This must be set before the scene loads, so the camera reads the mouse instead of
            // touches.
            Input.touchSupported = false;
            LoadCity();

            // Press at x 500, drag to 600 with the button held, then release, one frame each. That
            // is 100 px to the right, so the camera moves Px100 to the left.
            Input.SetMouse(new Vector3(500, 1000), true);
            Step();
            Input.SetMouse(new Vector3(600, 1000), true);
            Step();
            Input.SetMouse(new Vector3(600, 1000), false);
            Step();
            Assert.AreEqual(Kitchen.x - Px100, cityCamera.transform.position.x, 1e-4);

            // Wheel -1 at speed 10 asks for size 15: it overshoots to 8 + 30% and eases back to 8.
            Input.SetAxis("Mouse ScrollWheel", -1);
            Step();
            Input.SetAxis("Mouse ScrollWheel", 0);
            // The widest size over 30 frames is recorded: 8 × 1.3 = 10.4 at the overshoot peak.
            var widest = 0f;
            for (var i = 0; i < 30; i++)
            {
                Step();
                widest = Mathf.Max(widest, view.orthographicSize);
            }
            Assert.AreEqual(10.4f, widest, 1e-3);
            Assert.AreEqual(8f, view.orthographicSize, 1e-3);
        }

        [Test]
        public void FlyingToAPointBlocksInputUntilItArrivesAndStaysInBounds()
        {
            LoadCity();

            var arrived = 0;
            // The target at x 100 lies far outside the bounds. InputBlock is set during the MoveTo
            // call itself.
            cityCamera.MoveTo(new Vector3(100, 0, 0), () => arrived++);
            Assert.IsTrue(cityCamera.InputBlock);
            Step(10);
            // The drag comes 10 frames into the flight and has no effect. The callback has not
            // fired yet; it fires once within the next 30 frames, and then the block lifts.
            Drag(-300, 0);
            Assert.AreEqual(0, arrived);
            Step(30);
            Assert.AreEqual(1, arrived);
            Assert.IsFalse(cityCamera.InputBlock);
            AreNear(new Vector3(17.1875f, 0, -10), cityCamera.transform.position, "the target is clamped to the bounds");

            // Already there: called back at once, input never blocked.
            cityCamera.MoveTo(cityCamera.transform.position, () => arrived++);
            Assert.AreEqual(2, arrived);
            Assert.IsFalse(cityCamera.InputBlock);
        }
    }
}
