using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static StringWriter log;

    static void Level()
    {
        Game.Start("Level_1");
        System.Console.SetOut(log = new StringWriter());
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static float X(string name) => Find(name).transform.position.x;
    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    [Fact]
    public void MenuPlayLoadsTheLevelAndExitQuits()
    {
        Game.Start();
        Assert.EndsWith("| [Play] | [Exit]", Game.View());
        var view = Game.Play("Play");
        Assert.StartsWith("Level_1 ", view);
        Assert.Contains("Player (0.00, 0.50)", view);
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
        Assert.Equal((-24f, 0f, 0f, false), (body.velocity.x, body.velocity.y, body.gravityScale, box.enabled));
        Game.Play("10");
        Assert.Equal((1f, true), (body.gravityScale, box.enabled));
        Assert.InRange(X("Player"), -4f, -3f);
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
        Find("Checkpoint").layer = 10;
        Game.Play("30 RightArrow");
        Assert.True(Find("Checkpoint").GetComponent<Checkpoint>().usable);
    }

    [Fact]
    public void HitsAndBlastsOnTheIgnoredLayerAreLeftAlone()
    {
        Level();
        var enemy = Find("Enemy");
        enemy.layer = 9;
        enemy.GetComponent<AiMovement>().enabled = false;
        var shot = Find("Gun").GetComponent<shoooting>().projectile;
        Object.Instantiate(shot, new Vector3(20, 0.7f), Quaternion.identity);
        Object.Instantiate(shot, new Vector3(19, -0.3f), Quaternion.identity);
        Game.Play("2");
        Assert.Equal(20f, Field(enemy.GetComponent<EnemyVitals>(), "hp"));
        Assert.Single(Regex.Matches(log.ToString(), "Playing"));
    }

    [Fact]
    public void EnemyDiesBelowZeroLeavingItsGoreWhereItWasUnderTheDebrisCollector()
    {
        Level();
        Game.Play("");
        var enemy = Find("Enemy");
        var vitals = enemy.GetComponent<EnemyVitals>();
        vitals.Damage(15);
        Assert.Equal(5f, Field(vitals, "hp"));
        vitals.Damage(5);
        Game.Play("");
        Assert.NotNull(Find("Enemy"));
        var at = enemy.transform.position;
        vitals.Damage(1);
        Game.Play("");
        Assert.Null(Find("Enemy"));
        var gore = Find("Gore(Clone)").transform;
        Assert.Equal("Debris", gore.parent.gameObject.name);
        Assert.Equal(at.x, gore.position.x, 2);
    }
}
