using System;
using System.IO;
using UnityEngine;
using Xunit;


public class EffectTests
{
    [Fact]
    public void EffectPlaysItsSoundThenRemovesItself()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Engine.scenes["Effect"] = () =>
        {
            var effect = new GameObject("Explosion");
            var source = effect.AddComponent<AudioSource>();
            source.clip = new AudioClip { name = "Boom" };
            var control = effect.AddComponent<EffectControll>();
            var reference = new FloatReference { ConstantValue = 0.51f };
            typeof(EffectControll).GetField("timeAlive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(control, reference);
            typeof(EffectControll).GetField("audioSources", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(control, new[] { source });
        };
        Engine.Load("Effect");
        Engine.Frame();
        Assert.Matches(@"^Playing Boom at pitch (0\.[89]\d|1\.[01]\d|1\.20)\r?$", log.ToString().Split('\n')[0]);
        for (int i = 0; i < 24; i++) Engine.Frame();
        Assert.NotNull(GameObject.Find("Explosion"));
        Engine.Frame();
        Assert.Null(GameObject.Find("Explosion"));
    }
}
