/*
 * Holds a serialized collider category for the GameObject it sits on.
 */
using UnityEngine;

public class TheCollider : MonoBehaviour
{
    public TheEnumManager.COLLIDER eCollider;
}
