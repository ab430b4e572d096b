/*
 * Draws an editor gizmo grid in the transform's local space. Lines sit at whole-number coordinates
 * between the min and max bounds, scaled by _gridScale and shifted by _gridOffset, which is not
 * scaled. Every _gizmoMajorLines-th line uses the full color, the others a quarter of its alpha,
 * and the axis lines a lighter blend.
 */
using UnityEngine;
[ExecuteInEditMode]
public class UIGrid : MonoBehaviour
{
    [SerializeField] private float _gridScale = 55.7f;
    
    [SerializeField] private int _minX = -32;
    [SerializeField] private int _minY = -15;
    [SerializeField] private int _maxX = 32;
    [SerializeField] private int _maxY = 15;
    [SerializeField] private Vector3 _gridOffset = new Vector3(1f, 9f);
    [SerializeField] private int _gizmoMajorLines = 4;
    [SerializeField] private Color _gizmoLineColor = new Color(0, 0, 0, 1);

    private void Reset()
    {
        // Resetting the component in the editor also moves the object to the world origin.
        transform.position = Vector3.zero;
    }

    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        
        Color c = new Color(_gizmoLineColor.r, _gizmoLineColor.g, _gizmoLineColor.b, 0.25f * _gizmoLineColor.a);
        // For the default black this gives a grey of 0.25 with full alpha, which marks the zero
        // axis.
        Color medium = Color.Lerp(Color.white, _gizmoLineColor, 0.75f);
        // The bounds are inclusive: -32 to 32 draws 65 vertical lines.
        for (int x = _minX; x < _maxX + 1; x++)
        {
            // C# remainder keeps the sign, yet -4 % 4 is still 0, so major lines repeat correctly
            // below zero; a _gizmoMajorLines of 0 throws DivideByZeroException.
            Gizmos.color = x % _gizmoMajorLines == 0 ? _gizmoLineColor : c;
            if (x == 0)
                Gizmos.color = medium;
            Vector3 up = new Vector3(x, _minY, 0) * _gridScale;
            Vector3 down = new Vector3(x, _maxY, 0) * _gridScale;
            Gizmos.DrawLine(_gridOffset + up, _gridOffset + down);
        }

        for (int y = _minY; y < _maxY + 1; y++)
        {
            Gizmos.color = y % _gizmoMajorLines == 0 ? _gizmoLineColor : c;
            if (y == 0)
                Gizmos.color = medium;
            Vector3 left = new Vector3(_minX, y, 0) * _gridScale;
            Vector3 right = new Vector3(_maxX, y, 0) * _gridScale;
            Gizmos.DrawLine(_gridOffset + left, _gridOffset + right);
        }
    }
}
