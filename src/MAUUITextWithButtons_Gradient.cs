/*
 * Adds a gradient to the visible text. Show tweens its start and end colours to two fixed opaque
 * colours before the base fade, and Hide fades both colours to clear.
 */
using UnityEngine;

public class MAUUITextWithButtons_Gradient : MAUUITextWithButtons
{
  protected override void Hide(float delay)
  {
    TweenStartColorUIGradient.Begin(this.UIText.gameObject, delay, Color.clear);
    TweenEndColorUIGradient.Begin(this.UIText.gameObject, delay, Color.clear);
    base.Hide(delay);
  }

  protected override void Show(float delay, Color color)
  {
    TweenStartColorUIGradient.Begin(this.UIText.gameObject, delay, new Color(0.647f, 0.52157f, 0.4588f, 1f));
    TweenEndColorUIGradient.Begin(this.UIText.gameObject, delay, new Color(0.95f, 0.9373f, 0.8784f, 1f));
    base.Show(delay, color);
  }
}
