/*
 * Drives the example's scene only through Game.Run commands and reads its state back through
 * GameObject.Find, tag searches and the on-screen texts, as a player at the console would. Helpers
 * chain into longer moves: NextZombie waits for a spawn, Face turns towards it with a or d, a
 * click fires and Until waits frame by frame for the outcome, while KillUntilDrop and WalkOnto
 * build pickups on top of that. Since Game.Load reseeds Random through Host.Clear, spawn places
 * and drops repeat from test to test, so loops like KillUntilDrop end the same way on each run. A
 * few tests call GameManager.UpdateLives or GetPooledObject directly, or switch pooled objects on
 * by hand, to reach cases that play would reach only slowly.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Each test loads the example's scene anew and plays it with the example's commands. The scene is
// static state, so the tests stay in this one class, which xunit runs one test at a time.
public class GameTests
{
    /// <summary>
    /// xunit makes a new instance for each test, so every test starts from a freshly loaded scene
    /// at time 0.02 s.
    /// </summary>
    public GameTests() => Game.Load();

    /// <summary>
    /// Find only sees active objects, so a hidden menu gives null, which
    /// StartShowsTheGameTextsAndPlaysTheStartSound relies on.
    /// </summary>
    static Transform Player => GameObject.Find("Player").transform;
    static GameManager Manager => GameObject.Find("Game Manager").GetComponent<GameManager>();
    static ObjectPooler Pool(string name) => GameObject.Find(name).GetComponent<ObjectPooler>();
    static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    static GameObject[] Out(string tag) => GameObject.FindGameObjectsWithTag(tag);
    static GameObject[] Pickups() => Out("Gold").Concat(Out("Pow")).ToArray();

    // Waits a frame at a time until done, and returns all that was shown meanwhile.
    static string Until(Func<bool> done)
    {
        var shown = "";
        // Capped at 2000 frames, i.e. 40 s of game time; if the condition still fails, the
        // assertion stops the test.
        for (int frame = 0; frame < 2000 && !done(); frame++) shown += Game.Run("wait");
        Assert.True(done());
        return shown;
    }

    static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    static double Heading(Vector3 direction) => Math.Atan2(direction.x, direction.z) * 180 / Math.PI;

    // Turns with A or D, 3.6 degrees a frame, until the player faces the target.
    static void Face(Vector3 target)
    {
        double turn = Heading(target - Player.position) - Heading(Player.rotation * Vector3.forward);
        // Brings the difference into -180..180 so the shorter turn is taken: -270 gives ((-270 +
        // 540) % 360) - 180 = 90, i.e. 25 frames of d.
        turn = ((turn % 360) + 540) % 360 - 180;
        int frames = (int)Math.Round(Math.Abs(turn) / 3.6);
        if (frames > 0) Game.Run((turn > 0 ? "d " : "a ") + frames);
    }

    // Waits for a zombie to be out and gives the one nearest the player.
    static GameObject NextZombie()
    {
        Until(() => Out("Zombie").Length > 0);
        return Out("Zombie").OrderBy(z => Distance(z.transform.position, Player.position)).First();
    }

    static string ShootNextZombie()
    {
        var zombie = NextZombie();
        Face(zombie.transform.position);
        // Ends once the zombie is inactive, whether the bullet hit it or it reached the player.
        return Game.Run("click") + Until(() => !zombie.activeSelf);
    }

    static GameObject KillUntilDrop(string tag)
    {
        // Stops at 20 shots; if no drop with the tag is out by then, the index below throws.
        for (int shot = 0; shot < 20 && Out(tag).Length == 0; shot++) ShootNextZombie();
        return Out(tag)[0];
    }

    static string WalkOnto(GameObject pickup)
    {
        Face(pickup.transform.position);
        var shown = "";
        while (pickup.activeSelf) shown += Game.Run("w 5");
        return shown;
    }

    [Fact]
    public void StartShowsTheGameTextsAndPlaysTheStartSound()
    {
        var shown = Game.Run("start");
        Assert.Null(GameObject.Find("Start Game UI"));
        Assert.Equal("Kills: 0", Text("Score Text"));
        Assert.Equal("Lives: 3 (max)", Text("Text Lives"));
        Assert.Contains("Start Sound plays", shown);
        // The start menu is now hidden, so its button is refused.
        Assert.Equal("that button is not showing", Game.Run("start"));
    }

    [Fact]
    public void TimerCountsWholeSecondsOnlyWhilePlaying()
    {
        // The two seconds waited before start are not counted by the timer.
        Game.Run("wait 100");
        Game.Run("start");
        Assert.Equal("0", Text("Text Time"));
        Game.Run("wait 150");
        // 150 frames × 0.02 s = 3 s, shown as a whole number.
        Assert.Equal("3", Text("Text Time"));
        Until(() => Manager.gameOver);
        var stopped = Text("Text Time");
        Game.Run("wait 150");
        Assert.Equal(stopped, Text("Text Time"));
    }

    [Fact]
    public void WalkAlongTheFacingTurnAndRun()
    {
        Game.Run("start");
        Game.Run("w 50");
        // 50 frames × 0.02 s × 6 units a second = 6 units along z.
        Assert.Equal(6, Player.position.z, 2);
        Game.Run("d 25");
        // 25 frames × 3.6 degrees (180 a second) = 90, facing +x.
        Assert.Equal(90, Heading(Player.rotation * Vector3.forward), 1);
        Game.Run("shift+w 50");
        // Running covers 10 units in the same 50 frames that walking takes to cover 6.
        Assert.Equal(10, Player.position.x, 2);
        Game.Run("s 50");
        Assert.Equal(4, Player.position.x, 2);
    }

    [Fact]
    public void JumpOnlyFromTheGround()
    {
        Game.Run("start");
        Game.Run("space");
        Assert.True(Player.position.y > 1);
        Game.Run("space");
        // With a jump force of 5 and gravity of 9.81, about 51 frames pass in the air, so by now
        // the player rests at y 1 again.
        Game.Run("wait 48");
        Assert.Equal(1, Player.position.y, 3);
        Game.Run("space");
        Assert.True(Player.position.y > 1);
    }

    [Fact]
    public void FireAPooledBulletForwardThatGoesBackAfterTwoSeconds()
    {
        // Clicking before the game starts fires nothing.
        Game.Run("click");
        Assert.Empty(Out("Bullet"));
        Game.Run("start");
        // Backs 18 units towards -z first, so the bullet at 0.3 a frame stays inside the 24 edge
        // for all 90 frames.
        Game.Run("s 150");
        var shown = Game.Run("click");
        Assert.Contains("click!", shown);
        var bullet = Assert.Single(Out("Bullet"));
        Assert.Contains(bullet, Pool("SpawnManager").pooledObjects);
        float z = bullet.transform.position.z;
        Game.Run("wait 90");
        Assert.True(bullet.activeSelf && bullet.transform.position.z > z + 20);
        Game.Run("wait 10");
        // Two seconds (100 frames) after firing, the bullet is switched off.
        Assert.False(bullet.activeSelf);
        Assert.Contains("click!", Game.Run("space"));
    }

    [Fact]
    public void ZombiesSpawnEveryTwoSecondsAndChaseThePlayer()
    {
        Game.Run("wait 200");
        Assert.Empty(Out("Zombie"));
        Game.Run("start");
        // 2 s in, exactly one zombie has spawned, somewhere on the 48-unit ground.
        Game.Run("wait 100");
        var zombie = Assert.Single(Out("Zombie"));
        Assert.True(Math.Abs(zombie.transform.position.x) <= 24 && Math.Abs(zombie.transform.position.z) <= 24);
        Game.Run("wait 10");
        var from = zombie.transform.position;
        Game.Run("wait 25");
        // The distance covered in 0.5 s, divided by 0.5, gives a speed between 3.9 and 8.1 units a
        // second.
        Assert.InRange(Distance(zombie.transform.position, from) / 0.5f, 3.9f, 8.1f);
        Assert.True(Distance(zombie.transform.position, Player.position) < Distance(from, Player.position));
        Game.Run("wait 75");
        Assert.Equal(2, Out("Zombie").Length);
    }

    [Fact]
    public void ShootingAZombieScoresAndSometimesDropsAPickup()
    {
        Game.Run("start");
        var shown = ShootNextZombie();
        Assert.Contains("Particle Explosion plays", shown);
        Assert.Contains("Hit Sound plays", shown);
        Assert.Equal("Kills: 1", Text("Score Text"));
        Assert.Empty(Out("Bullet"));
        // Up to 10 more kills; with the seeded Random a pickup drops within them, at the spot of
        // the last explosion.
        for (int shot = 0; shot < 10 && Pickups().Length == 0; shot++) ShootNextZombie();
        var pickup = Assert.Single(Pickups());
        Assert.Equal(GameObject.Find("Particle Explosion").transform.position.ToString(), pickup.transform.position.ToString());
    }

    [Fact]
    public void PickingUpGoldCountsIt()
    {
        Game.Run("start");
        var shown = WalkOnto(KillUntilDrop("Gold"));
        Assert.Contains("Gold Sound plays", shown);
        Assert.Equal("Golds: 1", Text("Gold Text"));
    }

    [Fact]
    public void PickingUpPowGivesALifeBack()
    {
        Game.Run("start");
        // Walking into a zombie costs a life first, because a Pow only gives one back below three.
        WalkOnto(NextZombie());
        Assert.Equal("Lives: 2", Text("Text Lives"));
        var shown = WalkOnto(KillUntilDrop("Pow"));
        Assert.Contains("Powerup Sound plays", shown);
        Assert.Equal("Lives: 3 (max)", Text("Text Lives"));
    }

    [Fact]
    public void AZombieReachingThePlayerCostsALife()
    {
        Game.Run("start");
        var zombie = NextZombie();
        var shown = Until(() => !zombie.activeSelf);
        Assert.Equal("Lives: 2", Text("Text Lives"));
        Assert.Contains("Hit Sound plays", shown);
        Assert.Contains("Particle Explosion plays at " + zombie.transform.position, shown);
        Assert.Contains(zombie, Pool("Zombie Pooler").pooledObjects);
    }

    [Fact]
    public void GameOverAtNoLivesPlaysItsSoundsAndStopsPlay()
    {
        Game.Run("start");
        var shown = Until(() => Manager.gameOver);
        Assert.True(GameObject.Find("Game Over UI").activeSelf);
        Assert.Contains("Game Over Sound plays", shown);
        Assert.Empty(Out("Zombie"));
        // The lose sound plays on the 100th frame (2 s) after game over, and the music 75 frames
        // (1.5 s) after that.
        Assert.DoesNotContain("You Lose Sound plays", Game.Run("wait 99"));
        Assert.Contains("You Lose Sound plays", Game.Run("wait"));
        Assert.DoesNotContain("Game Over Music plays", Game.Run("wait 74"));
        Assert.Contains("Game Over Music plays", Game.Run("wait"));
        var standing = Player.position.ToString();
        // After game over, moving, firing and spawning all stop.
        Game.Run("shift+w 50");
        Game.Run("click");
        Game.Run("wait 100");
        Assert.Equal(standing, Player.position.ToString());
        Assert.Empty(Out("Zombie"));
        Assert.Empty(Out("Bullet"));
    }

    [Fact]
    public void RestartPlaysTheNextGameAsTheFirst()
    {
        Game.Run("start");
        WalkOnto(KillUntilDrop("Gold"));
        Until(() => Manager.gameOver);
        // The gold count stays on screen until the next game starts.
        Assert.Equal("Golds: 1", Text("Gold Text"));
        Assert.Equal("that button is not showing", Game.Run("start"));
        Assert.Contains("Menu Sound plays", Game.Run("restart"));
        Assert.True(GameObject.Find("Start Game UI").activeSelf);
        Game.Run("start");
        Assert.Equal("Lives: 3 (max)", Text("Text Lives"));
        Assert.Equal("Kills: 0", Text("Score Text"));
        Assert.Equal("Golds: 0", Text("Gold Text"));
        Game.Run("wait 100");
        Assert.NotEmpty(Out("Zombie"));
        Assert.Contains("click!", Game.Run("click"));
    }

    [Fact]
    public void UpdateLivesLosesDownToZeroAndGainsOnlyBelowThree()
    {
        Game.Run("start");
        // Lives go 3, 3, 2, 1, 2, 1, 2, 1, 0; at 0 the game is over and neither a loss nor a gain
        // changes the count.
        Manager.UpdateLives(1);
        Assert.Equal("Lives: 3 (max)", Text("Text Lives"));
        Manager.UpdateLives(-1);
        Manager.UpdateLives(-1);
        Manager.UpdateLives(1);
        Assert.Equal("Lives: 2", Text("Text Lives"));
        Manager.UpdateLives(-1);
        Manager.UpdateLives(1);
        Assert.Equal("Lives: 2", Text("Text Lives"));
        Manager.UpdateLives(-1);
        Manager.UpdateLives(-1);
        Assert.True(Manager.gameOver);
        Manager.UpdateLives(-1);
        Manager.UpdateLives(1);
        Assert.Equal("Lives: 0", Text("Text Lives"));
    }

    [Fact]
    public void GetPooledObjectGivesAFreeObjectOrNull()
    {
        var pool = Pool("Drop Pooler");
        var free = pool.pooledObjects[3];
        // Leaves only one pooled drop inactive.
        foreach (var pickup in pool.pooledObjects.Where(o => o != free)) pickup.SetActive(true);
        // Every draw gives that free drop or null, so a free object can still be missed on a draw.
        for (int draw = 0; draw < 50; draw++) Assert.Contains(pool.GetPooledObject(), new[] { free, null });
        free.SetActive(true);
        Assert.Null(pool.GetPooledObject());
    }

    [Fact]
    public void ThePlayerIsPushedBackAtEachEdge()
    {
        Game.Run("start");
        for (int side = 0; side < 4; side++)
        {
            // 250 frames at 10 a second would carry the player 50 units, far past the edge at 24,
            // so each side's push back is checked.
            Game.Run("shift+w 250");
            var edge = side % 2 == 0 ? Player.position.z : Player.position.x;
            Assert.InRange(Math.Abs(edge), 23.5f, 24.5f);
            Game.Run("d 25");
        }
    }

    [Fact]
    public void SpawningSkipsADrawWithNoFreeZombie()
    {
        Game.Run("start");
        foreach (var zombie in Pool("Zombie Pooler").pooledObjects)
        {
            zombie.transform.position = new Vector3(24, 0, 24);
            // All 20 pooled zombies are out, so the spawns due in the next 110 frames find none
            // free and the count stays at 20.
            zombie.SetActive(true);
        }
        Game.Run("wait 110");
        Assert.Equal(20, Out("Zombie").Length);
    }

    [Fact]
    public void ABulletPastTheEdgeGoesBackToItsPoolAndFiresAgain()
    {
        Game.Run("start");
        Game.Run("click");
        var bullet = Assert.Single(Out("Bullet"));
        // From z 1 at 0.3 a frame, 85 frames reach z 26.5, past the 24 edge, before the 2 s
        // lifetime ends.
        Game.Run("wait 85");
        Assert.False(bullet.activeSelf);
        Assert.Contains(bullet, Pool("SpawnManager").pooledObjects);
        Assert.Contains("click!", Game.Run("click"));
    }

    [Fact]
    public void APickupExpiresEachTimeItIsDrawnFromThePool()
    {
        var pool = Pool("Drop Pooler");
        // A Pow lasts 250 frames (5 s) and a Gold 500 (10 s); the second use shows that the timer
        // starts over on each activation.
        foreach (var (tag, frames) in new[] { ("Pow", 250), ("Gold", 500) })
        {
            var pickup = pool.pooledObjects.First(o => o.CompareTag(tag));
            for (int use = 0; use < 2; use++)
            {
                pickup.transform.position = new Vector3(20, 0, 20);
                pickup.SetActive(true);
                Game.Run("wait " + frames);
                Assert.True(pickup.activeSelf);
                Game.Run("wait");
                Assert.False(pickup.activeSelf);
            }
            Assert.Contains(pickup, pool.pooledObjects);
        }
    }
}
