/*
 * Moves objects along randomly bent quadratic Bezier paths and converts world points into
 * positions on a UI canvas. MoveTo is a coroutine: it fixes a random control point, waits the
 * delay, then each frame places the transform on the curve through vezierRandomMove. WorldToCanvas
 * is a standalone extension method on Canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CurveMovement
{
    /// <summary>
    /// Evaluates a quadratic Bezier by lerping both legs and then lerping between the results. For
    /// example, start (0,0), control (2,2), end (4,0) and t=0.5 give a=(1,1), b=(3,1) and a result
    /// of (2,1).
    /// </summary>
    public static Vector2 vezierRandomMove(Vector2 start, Vector2 bVec, Vector2 end, float t)
    {
        Vector2 a = Vector2.Lerp(start, bVec, t);
        Vector2 b = Vector2.Lerp(bVec, end, t);

        return Vector2.Lerp(a, b, t);
    }


    public static System.Collections.IEnumerator MoveTo(Transform start, Vector3 goal, AnimationCurve curve, float time, float delay)
    {
        float timer = 0.0f;
        // The object is switched on before the delay, so it is visible at its start point while it
        // waits.
        start.gameObject.SetActive(true);
        Vector3 startVec = start.position;

        // The control point falls inside the box spanned by start and goal, so each flight bends
        // differently.
        Vector2 bVec = new Vector2(Random.Range(start.position.x, goal.x), Random.Range(start.position.y, goal.y));
        yield return new WaitForSeconds(delay);


        // timer / time runs the Bezier from 0 to 1 over the whole flight.
        while (timer <= time)
        {
            start.position = vezierRandomMove(startVec, bVec, goal, timer / time);

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
        RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

        // Scales the 0..1 viewport coordinates to the canvas size and shifts them by half, so the
        // canvas centre is the origin. For example, viewport (0.75,0.5) on an 800x600 canvas gives
        // (200,0).
        return new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f), (viewport_position.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
    }
}
