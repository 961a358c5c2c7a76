/*
 * Moves the object toward negative x at a constant speed drawn once from the configured range,
 * scaled by frame time.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour
{
    public float minSpeed;
    public float maxSpeed;

    private Vector3 move;

    private void Start()
    {
        // Positive settings are negated, so 2 and 4 become -2 and -4.
        if (minSpeed > 0)
        {
            minSpeed *= -1;
        }
        if (maxSpeed > 0)
        {
            maxSpeed *= -1;
        }
        move = new Vector3(Random.Range(minSpeed, maxSpeed), 0);
    }

    // Update is called once per frame
    private void Update()
    {
        transform.position += move * Time.deltaTime;
    }
}
