/*
 * Drives the game through scripted input in Level_1 and checks movement, weapons, enemies,
 * checkpoints, the HUD and scene changes against exact numbers. Level restarts the level and
 * captures console output, so each test reads only the log it produced itself. Game.Play takes
 * strings such as "25 RightArrow" or "Mouse0 -10,0.5" and returns the rendered view. The tests
 * read each step as one 0.02 tick, as the gravity and turret figures show. Field reads private
 * component state by reflection, and the shared variable objects are checked through their Value.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Holds everything written to Console since the last Level call, and is replaced by a new
    /// writer each time.
    /// </summary>
    static StringWriter log;

    /// <summary>
    /// Redirects output only after Game.Start, so anything printed while the level starts up is
    /// left out of the captured log.
    /// </summary>
    static void Level()
    {
        Game.Start("Level_1");
        System.Console.SetOut(log = new StringWriter());
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static float X(string name) => Find(name).transform.position.x;
    /// <summary>
    /// GetField returns null for an unknown name, so a misspelled field fails here with a
    /// NullReferenceException and not with an assertion.
    /// </summary>
    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    /// <summary>
    /// Returns the shared variable object itself, so values written later by the game show through
    /// its Value.
    /// </summary>
    static Vector3Variable Checkpoint() => (Vector3Variable)Field(Find("Player").GetComponent<PlayerMovementt>(), "checkpoint");
    static float Hp() => ((FloatVariable)Field(Find("Player").GetComponent<PlayerVitals>(), "hp")).Value;

    [Fact]
    public void MenuPlayLoadsTheLevelAndExitQuits()
    {
        Game.Start();
        // The menu view lists its buttons in brackets at the end.
        Assert.EndsWith("| [Play] | [Exit]", Game.View());
        var view = Game.Play("Play");
        Assert.StartsWith("Level_1 ", view);
        Assert.Contains("Player (0.00, 0.50)", view);
        // The two pairs are current over maximum for hp and then fuel, both full after 25 steps of
        // running.
        Assert.Contains("| 100 / 100 | 100 / 100", Game.Play("25 RightArrow"));

        Game.Start();
        Game.Play("Exit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void DashGoesTheWayThePlayerFacesWithoutGravityOrColliderThenCoolsDown()
    {
        Level();
        Game.Play("10 RightArrow");
        Game.Play("LeftArrow");
        Game.Play("2 LeftShift");
        var body = Find("Player").GetComponent<Rigidbody2D>();
        var box = Find("Player").GetComponent<Collider2D>();
        // The dash follows the last facing, which is left here: -24 on x, no vertical speed, no
        // gravity and the collider off while it lasts.
        Assert.Equal((-24f, 0f, 0f, false), (body.velocity.x, body.velocity.y, body.gravityScale, box.enabled));
        Game.Play("10");
        // Ten steps later gravity and the collider are back, and the player ends between -4 and -3
        // on x.
        Assert.Equal((1f, true), (body.gravityScale, box.enabled));
        Assert.InRange(X("Player"), -4f, -3f);
        // Shift pressed at once does nothing while the dash cools down, so x speed stays 0, but
        // after 50 more steps it dashes again.
        Game.Play("LeftShift");
        Assert.Equal(0f, body.velocity.x);
        Game.Play("50");
        Game.Play("LeftShift");
        Assert.Equal(-24f, body.velocity.x);
    }

    [Fact]
    public void TriggersOnTheLayersInChLayersArePassedOver()
    {
        Level();
        // With the checkpoint on layer 10, running through it must not use it up.
        Find("Checkpoint").layer = 10;
        Game.Play("30 RightArrow");
        Assert.True(Find("Checkpoint").GetComponent<Checkpoint>().usable);
    }

    [Fact]
    public void HitsAndBlastsOnTheIgnoredLayerAreLeftAlone()
    {
        Level();
        var enemy = Find("Enemy");
        // Layer 9 is the ignored layer, and AI is off so the enemy stays put between the two
        // shots.
        enemy.layer = 9;
        enemy.GetComponent<AiMovement>().enabled = false;
        var shot = Find("Gun").GetComponent<shoooting>().projectile;
        Object.Instantiate(shot, new Vector3(20, 0.7f), Quaternion.identity);
        Object.Instantiate(shot, new Vector3(19, -0.3f), Quaternion.identity);
        Game.Play("2");
        Assert.Equal(20f, Field(enemy.GetComponent<EnemyVitals>(), "hp"));
        // The enemy keeps its 20 hp, and exactly one "Playing" line is logged across both shots.
        Assert.Single(Regex.Matches(log.ToString(), "Playing"));
    }

    [Fact]
    public void EnemyDiesBelowZeroLeavingItsGoreWhereItWasUnderTheDebrisCollector()
    {
        Level();
        Game.Play("");
        var enemy = Find("Enemy");
        var vitals = enemy.GetComponent<EnemyVitals>();
        // The enemy starts at 20 hp, so 15 damage leaves 5, and 5 more reaches 0, where it still
        // exists.
        vitals.Damage(15);
        Assert.Equal(5f, Field(vitals, "hp"));
        vitals.Damage(5);
        Game.Play("");
        Assert.NotNull(Find("Enemy"));
        var at = enemy.transform.position;
        // Only going below zero (to -1) removes it. The gore appears under the "Debris" object at
        // the enemy's last x, to 2 decimals.
        vitals.Damage(1);
        Game.Play("");
        Assert.Null(Find("Enemy"));
        var gore = Find("Gore(Clone)").transform;
        Assert.Equal("Debris", gore.parent.gameObject.name);
        Assert.Equal(at.x, gore.position.x, 2);
    }

    [Fact]
    public void PlayerRunsFacingTheWayItRunsAndSharesItsPosition()
    {
        Level();
        Game.Play("25 RightArrow");
        var player = Find("Player");
        // Keeps the animator's bool map, so later reads see its current state.
        var running = player.GetComponent<Animator>().bools;
        Assert.InRange(X("Player"), 3.5f, 4f);
        Assert.True(running["IsRunning"]);
        Game.Play("LeftArrow");
        // Facing left is a 180 degree turn about y, and releasing the arrow clears IsRunning.
        Assert.Equal(180f, player.transform.eulerAngles.y);
        Game.Play("");
        Assert.False(running["IsRunning"]);
        // The shared location variable must equal the transform position exactly.
        Assert.Equal(player.transform.position, ((Vector3Variable)Field(player.GetComponent<PlayerMovementt>(), "location")).Value);
    }

    [Fact]
    public void JumpOnlyFromTheGroundAndLettingGoEarlyHalvesTheRise()
    {
        Level();
        Game.Play("Space");
        var body = Find("Player").GetComponent<Rigidbody2D>();
        // A grounded jump sets y speed to 8.
        Assert.Equal(8f, body.velocity.y);
        Game.Play("5 Space");
        float rising = body.velocity.y;
        Game.Play("");
        // Releasing Space applies one step of gravity (9.81 * 0.02) and then halves the result, so
        // a rise of r becomes (r - 0.1962) * 0.5.
        Assert.Equal((rising - 9.81f * 0.02f) * 0.5f, body.velocity.y, 3);
        Game.Play("Space");
        // Space pressed in the air gives no new jump, so the speed stays under half the earlier
        // rise.
        Assert.True(body.velocity.y < rising / 2);
    }

    [Fact]
    public void CheckpointSavesOnceAndDeathPointsAndReloadsStartThere()
    {
        Level();
        var checkpoint = Checkpoint();
        Game.Play("25 RightArrow");
        var saved = checkpoint.Value;
        // Running 25 steps right saves the checkpoint at about x 3.
        Assert.InRange(saved.x, 2.9f, 3.2f);
        Game.Play("20 RightArrow");
        Game.Play("15 LeftArrow");
        Game.Play("70 LeftArrow");
        // The 70 steps left bring the player back between x 0 and the checkpoint, and going back
        // and forth past it does not save it a second time.
        Assert.Equal(saved, checkpoint.Value);
        Assert.InRange(X("Player"), 0f, saved.x);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level_1");
        Game.Play("2");
        // After a scene reload the player starts at the saved x.
        Assert.Equal(saved.x, X("Player"));
    }

    [Fact]
    public void GunAimsUprightAtTheMouseFiresOnHeldButtonAndReloads()
    {
        Level();
        Game.Play("15 Mouse0 -10,0.5");
        var gun = Find("Gun").GetComponent<shoooting>();
        // The gun points left toward the mouse at (-10, 0.5), and its local up stays upward, so it
        // is not drawn upside down.
        Assert.True(gun.transform.right.x < -0.99f && (gun.transform.rotation * new Vector3(0, 1)).y > 0.99f);
        // Holding fire for 15 steps uses 2 of 5 bullets.
        Assert.Equal(3f, gun.bulletsleft.Value);
        Game.Play("R");
        // R reloads after 50 steps: the magazine is still at 3 after 49 and full on the next step.
        Game.Play("49");
        Assert.Equal(3f, gun.bulletsleft.Value);
        Game.Play("");
        Assert.Equal(5f, gun.bulletsleft.Value);
        Game.Play("60 Mouse0");
        Assert.Equal(0f, gun.bulletsleft.Value);
        // An empty magazine refills within 45 steps without pressing R.
        Game.Play("45");
        Assert.Equal(5f, gun.bulletsleft.Value);
        Game.Play("50 Mouse0");
        Assert.Equal(0f, gun.bulletsleft.Value);
    }

    [Fact]
    public void HeadTurnsHalfwayToTheMouseAndFiresAndReloadsItsOwnMagazine()
    {
        Level();
        Game.Play("Mouse0 0,10.8");
        var head = Find("Head").GetComponent<HeadRotation>();
        // A mouse straight above gives 45 degrees, half of a full turn toward it, and the head
        // spends one of its own 5 bullets.
        Assert.Equal(45f, head.transform.eulerAngles.z, 2);
        Assert.Equal(4f, head.bulletsleft.Value);
        Game.Play("R");
        Game.Play("50");
        Assert.Equal(5f, head.bulletsleft.Value);
        Game.Play("60 Mouse0");
        Game.Play("45");
        Game.Play("50 Mouse0");
        Assert.Equal(0f, head.bulletsleft.Value);
    }

    [Fact]
    public void ExplosionHurtsAllButTheExcludedByDistancePushesAndLeavesAnEffectThatPlaysAndGoes()
    {
        Level();
        var enemy = Find("Enemy");
        enemy.GetComponent<AiMovement>().enabled = false;
        enemy.transform.position = new Vector3(2, 0.5f);
        Object.Instantiate(Find("Gun").GetComponent<shoooting>().projectile, new Vector3(1, -0.3f), Quaternion.identity);
        Game.Play("2");
        // The blast leaves the enemy at about 3.6 of its 20 hp while the player stays at 100. It
        // pushes the enemy right, lifts the player and removes the shot.
        Assert.Equal(3.6f, (float)Field(enemy.GetComponent<EnemyVitals>(), "hp"), 1);
        Assert.Equal(100f, Hp());
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0 && Find("Player").GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Null(Find("Shot(Clone)"));
        // The first log line must name Boom or Bang with a pitch from 0.80 to 1.20.
        Assert.Matches(@"^Playing (Boom|Bang) at pitch (0\.[89]\d|1\.[01]\d|1\.20)\r?$", log.ToString().Split('\n')[0]);
        Object.Instantiate(Find("Turret").GetComponent<ShootingEnemyScript>().Bullet, new Vector3(1, -0.3f), Quaternion.identity);
        Game.Play("");
        // A turret bullet at the same spot hurts only the player, leaving the enemy at 3.6 and the
        // player under 90.
        Assert.Equal(3.6f, (float)Field(enemy.GetComponent<EnemyVitals>(), "hp"), 1);
        Assert.True(Hp() < 90);
        // The effect still exists after 40 steps and is gone 20 steps later.
        Game.Play("40");
        Assert.NotNull(Find("Explosion(Clone)"));
        Game.Play("20");
        Assert.Null(Find("Explosion(Clone)"));
    }

    [Fact]
    public void PlayerDamageLowersTheSharedHpAndBelowZeroRemovesThePlayer()
    {
        Level();
        Game.Play("");
        var vitals = Find("Player").GetComponent<PlayerVitals>();
        // 100 damage leaves exactly 0 hp and the player remains; one more point removes it.
        vitals.Damage(100);
        Game.Play("");
        Assert.Equal(0f, Hp());
        vitals.Damage(1);
        Game.Play("");
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void EnemyWalksTowardThePlayerWithDragByDistanceAndPushesOnlyOnTheGround()
    {
        Level();
        Game.Play("");
        var enemy = Find("Enemy");
        var body = enemy.GetComponent<Rigidbody2D>();
        // On the ground drag is 1 and the enemy moves left toward the player.
        Assert.Equal(1f, body.drag);
        Game.Play("20");
        Assert.True(X("Enemy") < 20 && body.velocity.x < 0);
        enemy.transform.position += new Vector3(0, 5);
        Game.Play("");
        var speed = body.velocity.x;
        Game.Play("");
        // Lifted 5 units, drag drops to 0 and the x speed stays the same from one step to the
        // next, so nothing pushes it in the air.
        Assert.Equal((0f, speed), (body.drag, body.velocity.x));
    }

    [Fact]
    public void HintLaunchesAnEnemyTowardItsTargetOnlyWhenComingFromTheOtherSide()
    {
        Level();
        var body = Find("Enemy").GetComponent<Rigidbody2D>();
        // Runs up to 150 steps, stopping at the first "direction/forceDir" log line. By then the
        // enemy must be flying left faster than 5 and upward faster than 3.
        for (int i = 0; i < 150 && !log.ToString().Contains("direction/forceDir"); i++) Game.Play("");
        Assert.True(body.velocity.x < -5 && body.velocity.y > 3);

        Level();
        body = Find("Enemy").GetComponent<Rigidbody2D>();
        // Placed at x 13, the enemy still logs the line but is not launched.
        body.transform.position = new Vector3(13, 0.5f);
        Game.Play("");
        Assert.Contains("direction/forceDir", log.ToString());
        Assert.Equal((0f, 0f), (body.velocity.x, body.velocity.y));
    }

    [Fact]
    public void TurretTurnsAtItsSpeedAndFiresAfterItsAnimationBetweenItsWaits()
    {
        Level();
        var turret = Find("Turret").GetComponent<ShootingEnemyScript>();
        turret.PlayerPosition.Value = new Vector3(30, 0.5f);
        Game.Play("");
        // One step at 90 degrees per second turns the turret 1.8 degrees clockwise, to 358.2.
        Assert.Equal(360f - 90 * 0.02f, turret.transform.eulerAngles.z, 2);
        // Counting starts at 1 because one step has already run. triggered records the first step
        // the Shoot trigger shows.
        int frame = 1, triggered = 0;
        for (; frame < 200 && Find("Bullet(Clone)") == null; frame++)
        {
            Game.Play("");
            if (triggered == 0 && turret.animator.triggers.Contains("Shoot")) triggered = frame;
        }
        // The first bullet appears between steps 50 and 101, and 14 to 16 steps after the trigger.
        Assert.InRange(frame, 50, 101);
        Assert.InRange(frame - triggered, 14, 16);
    }

    [Fact]
    public void HudShowsHpAndFuelAndTheDeathPanelWhoseRespawnReloadsAtTheLastCheckpoint()
    {
        Level();
        Game.Play("25 RightArrow");
        var vitals = Find("Player").GetComponent<PlayerVitals>();
        vitals.Damage(30);
        Assert.Contains("| 70 / 100 | 100 / 100", Game.Play(""));
        // At 70 of 100 hp the bar is filled to 0.7.
        Assert.Equal(0.7f, Find("HpBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
        vitals.Damage(70);
        // At exactly 0 hp no death panel shows; at -1 it shows with Respawn and Quit.
        Assert.DoesNotContain("You died", Game.Play(""));
        vitals.Damage(1);
        Assert.EndsWith("| -1 / 100 | 100 / 100 | You died | [Respawn] | [Quit]", Game.Play(""));
        Game.Play("Quit");
        Assert.True(Application.quitting);
        // The quit flag is settable and stays true, so it is cleared before Respawn is tested.
        Application.quitting = false;
        Game.Play("Respawn");
        Assert.Contains("| 100 / 100 | 100 / 100", Game.Play(""));
        // Respawn restores full hp and places the player at the checkpoint x.
        Assert.Equal(Checkpoint().Value.x, X("Player"));
    }

    [Fact]
    public void TouchingTheGoalLoadsWinScene()
    {
        Level();
        // Sets the shared checkpoint to x 30 before running right into the goal.
        Checkpoint().Value = new Vector3(30, 0.5f);
        Assert.StartsWith("WinScene", Game.Play("20 RightArrow"));
        Assert.Contains("YOU WINNNNN", log.ToString());
    }

    [Fact]
    public void SpikeLogsDeathOnceAndDoesNoDamage()
    {
        Level();
        Game.Play("60 RightArrow");
        // Running over the spike for 60 steps logs "Death" exactly once and leaves hp at 100.
        Assert.Single(Regex.Matches(log.ToString(), "Death"));
        Assert.Equal(100f, Hp());
    }
}
