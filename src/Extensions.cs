/*
 * Extension helpers for layer masks, UI and transform animation, bounds drawing and null-checked
 * calls. Every timed animation goes through Tween. Tween starts TweenCo on a behaviour of the
 * target's object, and each frame TweenCo hands a lambda the progress, which sets alpha, scale or
 * position. The returned Coroutine can be yielded, as CallablePanel does to wait for a slide to
 * end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Animations run as coroutines in unscaled time, so they go on while the game is paused.

public static class LayerMaskExtensions
{
    public static bool Contains(this LayerMask mask, int layer)
    {
        // Tests the layer's bit: layer 3 is 1 << 3 = 8, so a mask value of 8 contains it.
        return (mask.value & (1 << layer)) != 0;
    }

    public static bool Contains(this LayerMask mask, Collider2D collider)
    {
        return mask.Contains(collider.gameObject.layer);
    }

    public static bool Contains(this LayerMask mask, Collision2D collision)
    {
        return mask.Contains(collision.gameObject.layer);
    }
}

public static class ComponentExtensions
{
    // Calls step with the progress, 0 to 1, over duration seconds of real time, on the component
    // itself when it is a behaviour, else on one of its object (a runner is added when it has none).
    internal static Coroutine Tween(this Component component, float duration, Action<float> step)
    {
        // The coroutine belongs to the chosen behaviour, so deactivating or destroying that object
        // stops the tween partway.
        MonoBehaviour runner = component as MonoBehaviour ?? component.GetComponent<MonoBehaviour>() ?? component.gameObject.AddComponent<CoroutineRunner>();
        return runner.StartCoroutine(TweenCo(duration, step));
    }

    static IEnumerator TweenCo(float duration, Action<float> step)
    {
        // With a duration of 0 the loop is skipped and only step(1) runs, so t / duration is never
        // computed with 0.
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
        {
            step(t / duration);
            yield return null;
        }
        // The final step(1) sets the end value exactly, however the last frame's time fell.
        step(1);
    }
}

public class CoroutineRunner : MonoBehaviour
{
}

public static class GraphicExtensions
{
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static Coroutine FadeIn(this Graphic graphic, float duration)
    {
        return graphic.Tween(duration, k => graphic.SetAlpha(k));
    }

    public static Coroutine FadeOut(this Graphic graphic, float duration)
    {
        // The starting alpha is captured at the call, so the fade goes from the current alpha down
        // to 0.
        float from = graphic.color.a;
        return graphic.Tween(duration, k => graphic.SetAlpha(from * (1 - k)));
    }
}

public static class SpriteRendererExtensions
{
    public static void SetAlpha(this SpriteRenderer renderer, float alpha)
    {
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
}

public static class CanvasGroupExtensions
{
    public static Coroutine FadeIn(this CanvasGroup group, float duration)
    {
        return group.Tween(duration, k => group.alpha = k);
    }

    public static Coroutine Pulse(this CanvasGroup group, float scale, float duration)
    {
        // The current localScale is the base. The cast needs the group's object to have a
        // RectTransform.
        return ((RectTransform)group.transform).Pulse(group.transform.localScale, scale, duration);
    }
}

public static class RectTransformExtensions
{
    // Grows from baseScale to baseScale * scale and back within duration.
    public static Coroutine Pulse(this RectTransform rectTransform, Vector3 baseScale, float scale, float duration)
    {
        // 1 - |2k - 1| goes 0, 1, 0 as k goes 0, 0.5, 1. With scale 1.2 the size peaks at 1.2
        // times the base halfway through and ends back at the base.
        return rectTransform.Tween(duration, k => rectTransform.localScale = baseScale * Mathf.Lerp(1, scale, 1 - Mathf.Abs(2 * k - 1)));
    }

    public static Coroutine SlideFromTo(this RectTransform rectTransform, Vector2 from, Vector2 to, float duration)
    {
        // from is fixed at the call; CallablePanel.Close passes the current position so the slide
        // starts where the panel is.
        return rectTransform.Tween(duration, k => rectTransform.anchoredPosition = Vector2.Lerp(from, to, k));
    }
}

public static class TransformExtensions
{
    public static void ScaleXSign(this Transform transform, float sign)
    {
        Vector3 scale = transform.localScale;
        // Keeps the magnitude and sets only the sign; Mathf.Sign(0) is 1, so a sign of 0 faces
        // positive.
        scale.x = Mathf.Abs(scale.x) * Mathf.Sign(sign);
        transform.localScale = scale;
    }

    public static void LossyScaleXSign(this Transform transform, float sign)
    {
        // Compares the world scale, so a parent's mirroring counts; the local x is negated only
        // when the world sign is wrong.
        if (Mathf.Sign(transform.lossyScale.x) != Mathf.Sign(sign))
        {
            Vector3 scale = transform.localScale;
            scale.x = -scale.x;
            transform.localScale = scale;
        }
    }

    // Activates the object and grows it from 0 to scale, x mirrored by flipSign.
    public static Coroutine ZoomIn(this Transform transform, float scale, float duration, float flipSign)
    {
        transform.gameObject.SetActive(true);
        // flipSign -1 mirrors the grown object on x.
        return transform.Tween(duration, k => transform.localScale = new Vector3(scale * flipSign, scale, 1) * k);
    }

    // Shrinks the object to 0, then deactivates it.
    public static Coroutine ZoomOut(this Transform transform, float duration)
    {
        Vector3 from = transform.localScale;
        return transform.Tween(duration, k =>
        {
            transform.localScale = from * (1 - k);
            // Only the final step(1) passes exactly 1, since the loop's progress stays below 1, so
            // deactivation comes at the end.
            if (k == 1)
                transform.gameObject.SetActive(false);
        });
    }
}

public static class Rigidbody2DExtensions
{
    public static void VelocityX(this Rigidbody2D rigidbody, float x)
    {
        rigidbody.velocity = new Vector2(x, rigidbody.velocity.y);
    }
}

public static class ObjectExtensions
{
    public static void Safe<T>(this T obj, Action<T> action) where T : UnityEngine.Object
    {
        // The test uses UnityEngine.Object's equality, so destroyed objects count as null and the
        // action is skipped.
        if (obj != null)
            action(obj);
    }
}

public static class BoundsExtensions
{
    // Draws the outline of the bounds moved by offset, mirrored in x when flipX.
    public static void DrawBox(this Bounds bounds, Vector3 offset, bool flipX, Color color)
    {
        // The area is mirrored on x as CheckTrigger mirrors it. The first corner is passed again
        // at the end so the outline closes.
        float x0 = flipX ? -bounds.min.x : bounds.min.x;
        float x1 = flipX ? -bounds.max.x : bounds.max.x;
        Vector3 a = new Vector3(x0, bounds.min.y);
        DebugDrawUtility.DrawLines(offset, new[] { a, new Vector3(x1, bounds.min.y), new Vector3(x1, bounds.max.y), new Vector3(x0, bounds.max.y), a }, color, 0);
    }
}
