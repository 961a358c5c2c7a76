// The start: does the engine's part and no more. It lays each level out from code as its scene would,
// with blank placeholders for art, and plays a shot (args: release point - ball, and the level).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    static Program()
    {
        // The static constructor runs before the first use of any member of Program, including a
        // test's call to Load. Layout is therefore subscribed before any scene loads. Each load
        // empties Engine.all, and Layout then rebuilds the level from scratch.
        SceneManager.sceneLoaded += scene => Layout(scene.name);
    }

    public static void Main(string[] args)
    {
        // By default the pointer is released 5 units to the right of the ball and level with it.
        // The level's layout places the hole 8 units to the right of the tee.
        float dx = args.Length > 0 ? float.Parse(args[0]) : 5, dy = args.Length > 1 ? float.Parse(args[1]) : 0;
        Load(args.Length > 2 ? args[2] : "Level 1");
        // The loop plays at most five shots and stops early once Application.Quit has set
        // Engine.quit.
        for (int shot = 0; shot < 5 && !Engine.quit; shot++)
        {
            Shoot(dx, dy);
            Play(4.5f);
            GameObject ball = GameObject.FindGameObjectWithTag("GolfBall");
            GameManager gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
            // The tag lookup finds only live objects, so ball is null once the ball has been
            // destroyed and removed from Engine.all.
            System.Console.WriteLine($"Shots: {gm.UIScore.text}; the ball is " + (ball == null ? "in the hole" : $"at {ball.transform.position}"));
            Play(1.5f);
            if (gm.victoryCanvas.activeSelf)
            {
                System.Console.WriteLine("The victory canvas shows: pressing Quit");
                gm.QuitGame();
            }
        }
    }

    public static void Load(string level)
    {
        SceneManager.LoadScene(level);
        // LoadScene only queues the level name. This one frame lets Engine.Frame load the level at
        // its end, and loading fires sceneLoaded and so runs Layout.
        Play(0.02f);
    }

    public static void Play(float seconds)
    {
        // The number of frames is rounded, so 4.5 s plays 225 frames and 0.38 s plays 19.
        for (int i = (int)System.Math.Round(seconds / 0.02f); i > 0; i--) Engine.Frame(0.02f);
    }

    // As the user's mouse: press on the ball, drag by (dx, dy) and release, a frame each.
    public static void Shoot(float dx, float dy)
    {
        Vector3 ball = GameObject.FindGameObjectWithTag("GolfBall").transform.position;
        // Each of the three steps below gets its own frame, because Engine.Frame clears the down
        // and up flags at the end of every frame. Each press and release is therefore seen by
        // exactly one Update.
        Input.mousePosition = ToScreen(ball);
        Input.Press();
        Play(0.02f);
        Input.mousePosition = ToScreen(ball + new Vector3(dx, dy));
        Play(0.02f);
        Input.Release();
        Play(0.02f);
    }

    /// <summary>
    /// This is the inverse of Camera.ScreenToWorldPoint for a camera at the origin. For example,
    /// the ball at (0, 0.8) maps to screen point (400, 348).
    /// </summary>
    public static Vector3 ToScreen(Vector3 p) => new Vector3(400 + p.x * 60, 300 + p.y * 60);

    // The same for every level.
    static void Layout(string level)
    {
        AudioSource music = Make("Camera", 0, 0, "MainCamera").AddComponent<AudioSource>();
        music.gameObject.AddComponent<Camera>();
        music.clip = Clip("music");
        music.Play();

        GameObject ball = Box(Make("Ball", 0, 0.8f, "GolfBall"), 0.4f, 0.4f);
        MoveGolfBall shot = ball.AddComponent<MoveGolfBall>();
        ball.AddComponent<Rigidbody2D>().drag = 1;
        ball.AddComponent<AudioSource>();
        ball.AddComponent<LineRenderer>();
        shot.golf_club = Make("Club", -0.4f, 0.8f, parent: ball.transform);
        shot.golf_club.AddComponent<Animator>();
        shot.golfHit = Clip("hit");
        shot.golfbounce = Clip("bounce");
        Box(Make("Tee", 0, 0, "Platform"), 4, 1);
        Box(Make("Green", 6.5f, 0, "Platform"), 7, 1);

        GameManager gm = Make("GM", 0, 0, "GM").AddComponent<GameManager>();
        gm.UIScore = Make("Shots", 0, 4).AddComponent<Text>();
        gm.victoryCanvas = Make("Victory Canvas", 0, 0);

        Victory hole = Box(Make("Hole", 8, 0.8f), 1, 1, true).AddComponent<Victory>();
        hole.gameObject.AddComponent<AudioSource>().clip = Clip("victory");
        // Taking the particles out of the scene leaves them only as a template for cloning.
        hole.ps = Engine.Prefab(Make("Particles", 0, 0)).AddComponent<ParticleSystem>();
        hole.loc = hole.transform;
        // level[6] is the character after "Level ", so "Level 5" gives '5' - '0' + 1 = 6 and the
        // next level is "Level 6".
        hole.level_to_load = "Level " + (level[6] - '0' + 1);

        Box(Make("Respawn Zone", -9, 0.8f), 10, 4, true).AddComponent<RespawnZone>().loseSound = Clip("lose");

        Transform mover = Make("Moving Platform", 12, 0).AddComponent<MovingPlatform>().transform;
        Make("StartPos", 12, -9, parent: mover);
        Make("EndPos", 12, 9, parent: mover);
        // Positions are world positions. Parenting happens after placing, so StartPos, EndPos and
        // Platforms keep the points given here and then move with the mover.
        Make("Platforms", 12, -2, "Platform", mover);

        CloudMove cloud = Engine.Prefab(Make("Cloud", 0, 0)).AddComponent<CloudMove>();
        cloud.minSpeed = 0.5f;
        cloud.maxSpeed = 1.5f;
        cloud.gameObject.AddComponent<TimedObjectDestructor>().timeOut = 20;
        SpawnerScript spawner = Make("Cloud Spawner", 14, 4).AddComponent<SpawnerScript>();
        spawner.objects = new[] { cloud.gameObject };
        spawner.spawnDelay = 3;
    }

    static GameObject Make(string name, float x, float y, string tag = "Untagged", Transform parent = null)
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y);
        // The parent is set after the position, and the Transform setter keeps the world position
        // unchanged.
        g.transform.parent = parent;
        return g;
    }

    static GameObject Box(GameObject g, float width, float height, bool trigger = false)
    {
        // Each box is centred on its object's position, so the Tee spans x from -2 to 2 and the
        // Green spans x from 3 to 10.
        Collider2D box = g.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return g;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
}
