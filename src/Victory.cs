using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Victory : MonoBehaviour
{
    public ParticleSystem ps;
    public Transform loc;
    public string level_to_load = "Level 1";

    AudioSource victory;
    GameManager gm;

    void Start()
    {
        victory = GetComponent<AudioSource>();
        // Playback starts 1.9 s into the clip.
        victory.time = 1.9f;
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // if collision hits Ball
        if (collision.gameObject.CompareTag("GolfBall"))
        {
            if (ps != null)
            {
                // remove ball from scene
                Destroy(collision.gameObject);
                // Puts particle system in the position assigned
                Instantiate(ps, loc);
                // plays victory
                StartCoroutine(Win());
            }
            else
            {
                Debug.LogError("Particle System is not set.");
            }
        }
    }
    /// <summary>
    /// The 3 s wait lets the particles and sound play before the scene changes.
    /// </summary>
    IEnumerator Win()
    {
        // wait a little bit before we load the new scene so the particle's dont disappear
        // plays victory
        victory.Play();
        yield return new WaitForSeconds(3f);
        gm.Victory(level_to_load);

    }
}
