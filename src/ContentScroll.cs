/*
 * Moves a content object from a start point toward an end point while this renderer is visible. It
 * jumps back to the start each time it arrives, so the content loops.
 */
using UnityEngine;

public class ContentScroll : MonoBehaviour
{
    public GameObject content;
    public float speed = 100f;
    public Vector3 startPoint;
    public Vector3 endPoint;
    private bool scrollEnable = false;

    void Update()
    {
        if (!scrollEnable)
        {
            return;
        }
        content.transform.localPosition = Vector3.MoveTowards(content.transform.localPosition, endPoint, Time.deltaTime * speed);
        // MoveTowards returns exactly endPoint once the remaining gap is within one step, so exact
        // equality detects arrival. Only x and y are compared.
        if (content.transform.localPosition.x == endPoint.x)
        {
            if (content.transform.localPosition.y == endPoint.y)
            {
                content.transform.localPosition = startPoint;
            }
        }
    }

    void OnBecameVisible()
    {
        // Each time the renderer becomes visible, the loop restarts from startPoint.
        content.transform.localPosition = startPoint;
        scrollEnable = true;
    }

    void OnBecameInvisible()
    {
        scrollEnable = false;
    }
}
