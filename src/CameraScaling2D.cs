/*
 * Sets the attached camera's orthographic size from a target pixel height and a pixels-per-unit
 * value, once in Awake, both in play mode and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class CameraScaling2D : MonoBehaviour
{
    public float Heigth = 1536;
    public float PixelsToUnits = 100;

    private Camera _camera;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        ChangeCameraOrthographicSize();
    }

    private void ChangeCameraOrthographicSize()
    {
        var scaleFactor = Mathf.RoundToInt(Screen.width / (float)Screen.width * Heigth);
        // With the defaults, scaleFactor is 1536, so the orthographic size is 1536 / 100 / 2 =
        // 7.68 world units, which is half the visible height.
        _camera.orthographicSize = scaleFactor / PixelsToUnits / 2f;
    }

}
