/*
 * Zooms by an offset or straight to the maximum zoom.
 */
namespace Game.CityScene.CityCamera
{
    public interface IZoomable
    {
        void Zoom(float offset);
        void MaxZoom();
    }
}
