/*
 * When the ball enters this trigger, plays a lose sound on the camera's audio source, then after
 * 1.9 seconds restores and replays the previous clip and has the game manager respawn the ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RespawnZone : MonoBehaviour
{
    public AudioClip loseSound;

    AudioSource camAudio;
    GameManager gm;
    // Start is called before the first frame update
    void Start()
    {
        camAudio = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // if the ball enters the zone
        if (collision.gameObject.CompareTag("GolfBall"))
        {
            StartCoroutine(waitToLose());
        }
    }
    IEnumerator waitToLose()
    {
        // The camera clip is saved so its audio resumes afterward.
        AudioClip temp = camAudio.clip;
        camAudio.clip = loseSound;
        camAudio.Play();
        yield return new WaitForSeconds(1.9f);
        camAudio.clip = temp;
        camAudio.Play();
        gm.Respawn();
    }

}
