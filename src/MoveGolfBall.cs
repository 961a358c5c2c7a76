/*
 * Lets the player aim by dragging from the resting ball, drawing the drag as a line, and on
 * release pushes the ball by the drag vector times forceMultiplier. If the club is active, its
 * strike animation plays and a coroutine applies the force half a second later, then detaches and
 * hides the club. Each shot adds one to the game manager's score. A short downward linecast each
 * frame plays a bounce sound once per landing on a platform and stops the ball there once it is
 * nearly still.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveGolfBall : MonoBehaviour
{
    public GameObject golf_club;
    public AudioClip golfHit;
    public AudioClip golfbounce;
    [SerializeField] private float forceMultiplier = 100;

    AudioSource ballAudio;
    Animator club_anim;
    Vector3 spos;
    Vector3 epos;
    Camera cam;
    LineRenderer line;
    Vector2 forcespos, forceepos;
    Rigidbody2D rg;
    /// <summary>
    /// Set while the ball has any speed and cleared only when it settles slowly on a platform;
    /// shots are blocked while it is set.
    /// </summary>
    bool moving = false;
    bool startset = false;
    bool bounceAud = false;
    bool swinging = false;
    GameManager gm;

    [SerializeField]
    private AnimationCurve oc;
    void Start()
    {
        cam = Camera.main;
        ballAudio = GetComponent<AudioSource>();
        rg = GetComponent<Rigidbody2D>();
        line = GetComponent<LineRenderer>();
        if (golf_club != null)
        {
            club_anim = golf_club.GetComponent<Animator>();
        }
        else
        {
            Debug.LogError("Golf club object not set.");
        }
        if (line == null)
        {
            line = gameObject.AddComponent<LineRenderer>();
        }
        line.widthCurve = oc;
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();

    }

    void Update()
    {
        if (rg.velocity.magnitude > 0)
        {
            moving = true;
        }
        RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        // A shot starts only when the press lands on the ball itself while it is at rest and no
        // swing is running.
        if (hit.collider != null && hit.collider.CompareTag("GolfBall") && !moving && !swinging && Input.GetMouseButtonDown(0))
        {
            // Start of the mouse: 
            line.enabled = true;
            line.positionCount = 2;
            spos = cam.ScreenToWorldPoint(Input.mousePosition);
            forcespos = spos;
            spos.z = 0;
            line.SetPosition(0, spos);
            line.useWorldSpace = true;
            line.numCapVertices = 10;
            startset = true;
        }

        if (startset && !moving && Input.GetMouseButton(0))
        {
            // Make live mouse vector line: 
            epos = cam.ScreenToWorldPoint(Input.mousePosition);
            epos.z = 0;
            line.SetPosition(1, epos);
        }
        if (startset && !moving && Input.GetMouseButtonUp(0))
        {
            // Make force vector: 
            epos = cam.ScreenToWorldPoint(Input.mousePosition);
            // Force runs from the press point to the release point, so dragging 2 units right
            // gives (2, 0) times forceMultiplier.
            forceepos = epos;
            line.enabled = false;
            startset = false;
            if (golf_club.activeSelf)
            {
                club_anim.Play("club_strike");
                StartCoroutine(Waiting());
            }
            else
            {
                addForce();
            }
        }

        // The linecast spans 0.25 to 0.4 units below the ball centre, so only ground right
        // underneath counts.
        float x = transform.position.x;
        float y = transform.position.y;
        // for platform collisions
        RaycastHit2D hit2 = Physics2D.Linecast(gameObject.transform.position - new Vector3(0, 0.25f, 0),
            new Vector3(x, y - 0.4f, 0));

        if (hit2.collider != null)
        {
            if (hit2.collider.CompareTag("Platform"))
            {
                // bounceAud is re-armed on any frame with nothing below, so the sound plays once
                // per landing.
                if (bounceAud)
                {
                    ballAudio.PlayOneShot(golfbounce, 1.0f);
                    bounceAud = false;
                }
                if (rg.velocity.magnitude < 0.1f)
                {
                    rg.velocity = Vector2.zero;
                    moving = false;
                    return;
                }
            }
        }
        else
        {
            bounceAud = true;
        }
    }
    public void addForce()
    {
        // plays hit sound
        ballAudio.PlayOneShot(golfHit, 1.0f);
        // shot counter
        gm.AddScore();
        rg.AddForce((forceepos - forcespos) * forceMultiplier);

    }
    IEnumerator Waiting()
    {
        swinging = true;
        // Force lands 0.5 seconds after the strike animation starts; swinging stays set 1.5
        // seconds in all.
        yield return new WaitForSeconds(0.5f);
        golf_club.transform.parent = null;
        addForce();
        yield return new WaitForSeconds(1f);
        golf_club.SetActive(false);
        swinging = false;
    }
}
