/*
 * Shows the alert only while unspent points exist, checked once at start.
 */
using UnityEngine;

public class PointAlert : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(Data.PlayerPoint > 0 ? true : false);
    }
}
