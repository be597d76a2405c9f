/*
 * Marks a button active by its depth and takes a box object as its centered icon.
 */
using UnityEngine;

public class BoxButton : MonoBehaviour
{
    public GameObject lockIcon;

    public void setActive(bool active)
    {
        // Active puts z at 0 and inactive at -1, keeping x and y.
        transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, active ? 0 : -1);
    }

    public void setIcon(GameObject box)
    {
        box.transform.parent = gameObject.transform;
        box.transform.localPosition = new Vector3(0, 0, 0);
    }
}
