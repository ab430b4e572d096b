/*
 * Screen-size helpers for the city camera: the physical diagonal picks the zoom bounds, and the
 * visible world size lets CameraMover keep the view inside its border.
 */
using UnityEngine;

namespace Game.CityScene.CityCamera
{
    public static class CityCameraExtension
    {
        public static float DeviceDiagonalSizeInInches()
        {
            var screenWidth = Screen.width / Screen.dpi;
            var screenHeight = Screen.height / Screen.dpi;
			// 1080×1920 at 400 dpi gives 2.7 and 4.8 inches, a diagonal of about 5.51. If
			// Screen.dpi is 0 the result is infinite.
			return Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
        }

        public static Vector2 CalcSizeAvalaibleCameraPositionArea(this Camera cameraComponent)
        {
            // Midpoints of the left, top, right and bottom edges; width is right minus left in x,
            // and height is top minus bottom in y.
            var viewports = new Vector2[] { new Vector2(0, 0.5f), new Vector2(0.5f, 1), new Vector2(1, 0.5f), new Vector2(0.5f, 0) };
            var calcConvers = new Vector2[4];
            for (int i = 0; i < viewports.Length; i++)
            {
                calcConvers[i] = cameraComponent.ViewportToWorldPoint(viewports[i]);
            }

            return new Vector2()
            {
                x = calcConvers[2].x - calcConvers[0].x,
                y = calcConvers[1].y - calcConvers[3].y,
            };
        }
    }
}
