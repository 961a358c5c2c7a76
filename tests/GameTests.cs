/*
 * These xUnit tests play the game through Program's Load, Shoot and Play. Each test then checks
 * what the stubs recorded: Engine.all for removed objects, AudioSource.played, Animator.state and
 * LineRenderer.positions. Engine, Time and SceneManager are static, so the constructor resets the
 * time scale and reloads Level 1 before every test. Times in the assertions count 0.02 s frames,
 * and Play rounds each duration to a whole number of frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;

// The engine keeps one scene: one class runs its tests one at a time, each from a new Level 1.
public class GameTests
{
    GameObject ball;
    Rigidbody2D rb;

    public GameTests()
    {
        // Some tests set the time scale to 0, which makes every deltaTime 0, and Time carries over
        // to the next test.
        Time.timeScale = 1;
        Load("Level 1");
        ball = Tagged("GolfBall");
        rb = ball.GetComponent<Rigidbody2D>();
    }

    static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);
    static GameManager GM() => Tagged("GM").GetComponent<GameManager>();
    static GameObject Named(string name) => Engine.all.Find(g => g.name == name);
    static string Level() => SceneManager.GetActiveScene().name;

    [Fact]
    public void ShotSwingsTheClubFirstThenPushesAtOnce()
    {
        GameObject club = ball.GetComponent<MoveGolfBall>().golf_club;
        LineRenderer line = ball.GetComponent<LineRenderer>();
        Shoot(0.5f, 0);
        // The line runs from the ball to the pointer in world units, so a drag of 0.5 shows as a
        // length of 0.5.
        Assert.Equal(0.5f, line.positions[1].x - line.positions[0].x, 3);
        Assert.Equal("club_strike", club.GetComponent<Animator>().state);
        Shoot(2, 0);
        // 0.38 s is 19 frames after the release, and the ball is expected to be still untouched.
        Play(0.38f);
        Assert.Equal(Vector2.zero, rb.velocity);
        Play(0.1f);
        Assert.InRange(rb.velocity.x, 0.9f, 1.01f);
        Assert.Null(club.transform.parent);
        Assert.Equal("1", GM().UIScore.text);
        Assert.Equal("hit", ball.GetComponent<AudioSource>().played.Single().name);
        Play(1.1f);
        Assert.False(club.activeSelf);
        Play(3);
        // Released in the frame it was pressed: at once, with this press's own points, so no push.
        Input.mousePosition = ToScreen(ball.transform.position);
        Input.Press();
        Input.Release();
        Play(0.02f);
        Assert.Equal("2", GM().UIScore.text);
        Assert.Equal(Vector2.zero, rb.velocity);
    }

    [Fact]
    public void MovingBallCannotBeShotAndStopsOnlyOverAPlatform()
    {
        // x = 2.2 lies between the Tee, which ends at 2, and the Green, which starts at 3, so the
        // ball is over neither platform.
        ball.transform.position = new Vector3(2.2f, 0.8f);
        rb.velocity = new Vector2(0.05f, 0);
        Play(1);
        Assert.NotEqual(Vector2.zero, rb.velocity);
        Shoot(1, 0);
        // The score text is still null because the shot at a moving ball is not counted.
        Assert.Null(GM().UIScore.text);
        rb.velocity = new Vector2(1, 0);
        Play(3);
        Assert.Equal(Vector2.zero, rb.velocity);
        Assert.Equal("bounce", ball.GetComponent<AudioSource>().played.Single().name);
    }

    [Fact]
    public void HoleTakesTheBallThenLoadsTheNextLevel()
    {
        Victory hole = Named("Hole").GetComponent<Victory>();
        AudioSource sound = hole.GetComponent<AudioSource>();
        Shoot(5, 0);
        Play(2.2f);
        // A destroyed object leaves Engine.all at the end of the frame.
        Assert.DoesNotContain(ball, Engine.all);
        Assert.Equal(hole.loc.position, hole.loc.Find("Particles").position);
        Assert.Equal(1.9f, sound.time);
        Assert.Equal(sound.clip, sound.played.Single());
        Play(3);
        Assert.Equal("Level 2", Level());
    }

    [Fact]
    public void RespawnZoneBringsTheBallBackStill()
    {
        AudioSource music = Tagged("MainCamera").GetComponent<AudioSource>();
        Shoot(-5, 0);
        Play(1.1f);
        Assert.Equal("lose", music.clip.name);
        Play(2);
        // The music source plays the lose clip and then switches back to music.
        Assert.Equal(new[] { "music", "lose", "music" }, music.played.Select(c => c.name));
        Assert.Equal(new Vector3(0, 0.8f), ball.transform.position);
        Assert.Equal(Vector2.zero, rb.velocity);
    }

    [Fact]
    public void RestartLevelRunsTimeAndReloadsTheLevel()
    {
        Load("Level 3");
        GameManager gm = GM();
        Time.timeScale = 0;
        gm.RestartLevel();
        Play(0.02f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Level 3", Level());
        // Reloading builds a new GameManager, so the lookup returns a different object.
        Assert.NotSame(gm, GM());
    }

    [Fact]
    public void RestartGameHidesTheCanvasAndLoadsLevel1()
    {
        Load("Level 5");
        Play(0.02f);
        GameManager gm = GM();
        gm.victoryCanvas.SetActive(true);
        Time.timeScale = 0;
        gm.RestartGame();
        Play(0.02f);
        Assert.False(gm.victoryCanvas.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Level 1", Level());
    }

    [Fact]
    public void LastHoleStopsTimeForTheCanvasWhoseQuitEndsTheGame()
    {
        Engine.quit = false;
        // Main plays shots from Level 5 until the victory canvas shows and QuitGame sets
        // Engine.quit.
        Main(new[] { "5", "0", "Level 5" });
        Assert.Equal(0, Time.timeScale);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CloudDriftsLeftAtASpeedInItsRange()
    {
        // A new GameObject joins the scene at once, and its Start runs in the next frame.
        CloudMove cloud = new GameObject("Cloud").AddComponent<CloudMove>();
        cloud.minSpeed = 1;
        cloud.maxSpeed = 2;
        Play(1);
        // After 1 s at a leftward speed between 1 and 2, x lies between -2 and -1, with a small
        // tolerance.
        Assert.InRange(cloud.transform.position.x, -2.001f, -0.999f);
    }

    [Fact]
    public void SpawnerSpawnsARandomObjectAsItsChildAtOnceThenEveryDelay()
    {
        SpawnerScript spawner = new GameObject("Spawner").AddComponent<SpawnerScript>();
        // Both templates are taken out of the scene, so only clones can appear as children.
        spawner.objects = new[] { Engine.Prefab(new GameObject("A")), Engine.Prefab(new GameObject("B")) };
        spawner.spawnDelay = 1;
        Play(0.9f);
        Assert.Single(spawner.transform.children);
        Play(0.2f);
        Assert.Equal(2, spawner.transform.children.Count);
        // A delay of 0 lets a spawn happen in every frame of the 100 played. Both names are then
        // expected among the children.
        spawner.spawnDelay = 0;
        Play(2);
        Assert.Equal(2, spawner.transform.children.Select(c => c.gameObject.name).Distinct().Count());
    }

    [Fact]
    public void TimedDestructorFreesTheChildrenThenDestroysItsObject()
    {
        TimedObjectDestructor timed = new GameObject("Timed").AddComponent<TimedObjectDestructor>();
        timed.detachChildren = true;
        GameObject child = new GameObject("Child");
        child.transform.parent = timed.transform;
        Play(0.9f);
        Assert.Contains(timed.gameObject, Engine.all);
        Play(0.2f);
        Assert.DoesNotContain(timed.gameObject, Engine.all);
        Assert.Contains(child, Engine.all);
    }

    [Fact]
    public void MovingPlatformGoesBetweenItsStopsAndWaitsAtEach()
    {
        Transform platforms = Named("Platforms").transform;
        Play(1);
        // Platforms starts at y = -2 and is expected at y = 2 after 1 s.
        Assert.Equal(2, platforms.position.y, 3);
        Play(1.6f);
        Assert.Equal(2, platforms.position.y, 3);
        Play(1.6f);
        Assert.Equal(-2, platforms.position.y, 3);
    }
}
