/*
 * Shuttles the "Platforms" child between two targets at moveSpeed, pausing wait_per_stop seconds
 * at each end.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float wait_per_stop = 2f;
    private Vector3 start_pos;
    private Vector3 end_pos;
    private Transform child;
    private float waittime = 0f;
    private bool moveTowardsEnd = true;

    void Start()
    {
        start_pos = transform.Find("StartPos").position;
        // Targets are offset from the markers, e.g. StartPos at y=0 gives a target at y=7 and
        // EndPos at y=0 gives y=-7.
        start_pos = new Vector3(start_pos.x, start_pos.y + 7, start_pos.z);
        end_pos = transform.Find("EndPos").position;
        end_pos = new Vector3(end_pos.x, end_pos.y - 7, end_pos.z);
        child = transform.Find("Platforms");
    }


    // Update is called once per frame
    void Update()
    {
        float step = moveSpeed * Time.deltaTime;
        // waittime starts at 0, so movement begins on the first frame.
        if (Time.time > waittime)
        {
            if (moveTowardsEnd)
            {
                child.position = Vector3.MoveTowards(child.position, end_pos, step);
            }
            else
            {
                child.position = Vector3.MoveTowards(child.position, start_pos, step);
            }
        }
        // MoveTowards lands exactly on the target, so equality holds on arrival; the direction
        // then flips and the pause starts.
        if (moveTowardsEnd && child.position == end_pos)
        {
            moveTowardsEnd = false;
            waittime = Time.time + wait_per_stop;
        }
        else if (!moveTowardsEnd && child.position == start_pos)
        {
            moveTowardsEnd = true;
            waittime = Time.time + wait_per_stop;
        }
    }
}
