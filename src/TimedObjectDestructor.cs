/*
 * Destroys its object timeOut seconds after it wakes, optionally detaching children first so they
 * survive.
 */
using UnityEngine;

public class TimedObjectDestructor : MonoBehaviour
{
    public float timeOut = 1.0f;
    public bool detachChildren = false;

    void Awake()
    {
        Invoke("DestroyNow", timeOut);
    }

    private void DestroyNow()
    {
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        Destroy(gameObject);
    }
}
