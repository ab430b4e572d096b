/*
 * Timer bar drawn by a SpriteRenderer whose shader reads "_MaxY" as the fill level;
 * RequireComponent makes sure the renderer fetched in Awake exists.
 */
using UnityEngine;

namespace Game.Timing.UI {
  [RequireComponent(typeof(SpriteRenderer))]
  public class VerticalTimeBar : TimeBar {
    private SpriteRenderer barRenderer;
    
    private void Awake() {
      barRenderer = GetComponent<SpriteRenderer>();
    }
    
    public override void Fill(float percent) {
      // Renderer.material gives this renderer its own copy of the material, so other bars that
      // share it are unaffected; the value is passed through without clamping.
      barRenderer.material.SetFloat("_MaxY", percent);
    }

    public override void Colorize(Sprite sprite) {
      barRenderer.sprite = sprite;
    }
  }
}
