/*
 * Tests pooled fly particles, particle effects and destroyers. Build registers an inactive Spark
 * prefab with a 0.5 s lifetime in the pool, and emitters ask for it through PoolObjectName.
 * Playing lists the pool children whose systems are playing. A launched particle sits at its
 * emitter, stops after its lifetime and returns inactive to the pool, where the next launch reuses
 * it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ParticleTests : SceneTest
{
    TestScene scene;
    PoolManager pool;

    void Build()
    {
        TestScene.NewGame();
        scene = new TestScene();
        pool = scene.Root.GetComponentInChildren<PoolManager>(true);
        var spark = new GameObject("Spark");
        spark.SetActive(false);
        spark.AddComponent<PoolParticleObject>();
        spark.AddComponent<ParticleSystem>().startLifetime = 0.5f;
        spark.AddComponent<ZXParticleColorSetter>();
        pool.prefabs.Add(spark);
    }

    PoolParticleObject[] Playing => pool.GetComponentsInChildren<PoolParticleObject>().Where(p => p.GetComponent<ParticleSystem>().isPlaying).ToArray();

    T Emitter<T>(string name, GameObject parent = null) where T : FlyParticleBase
    {
        var emitter = scene.Add<T>(name, parent);
        emitter.PoolObjectName = "Spark";
        return emitter;
    }

    [Fact]
    public void LaunchPlacesAPooledParticleThatGoesBackWhenDone()
    {
        Build();
        var emitter = Emitter<FlyToChipParticle>("Emitter");
        emitter.transform.position = new Vector3(3, 4);
        var colors = emitter.gameObject.AddComponent<ZXColorGetter>();
        colors.StartColor = new Color(1, 0, 0);
        // "Smoke" is not in the pool, so this emitter launches nothing and Playing keeps a single
        // particle.
        var lost = Emitter<FlyToTasksParticle>("Lost");
        lost.PoolObjectName = "Smoke";
        scene.Start();

        emitter.Launch(0.5f);
        lost.Launch();
        var particle = Playing.Single();
        // The red StartColor (1, 0, 0) leaves the green channel at 0. The particle sits at the
        // emitter's position with the emitter as ParentObject.
        Assert.Equal((new Vector3(3, 4), emitter.transform, 0f), (particle.transform.position, particle.ParentObject, particle.GetComponent<ParticleSystem>().startColor.g));
        // Past the 0.5 s lifetime the particle stops, and 0.5 s later it is inactive again.
        EngineHost.Run(0.52f);
        Assert.Empty(Playing);
        EngineHost.Run(0.5f);
        Assert.False(particle.gameObject.activeSelf);

        // The first of two launches reuses the returned particle. Stop leaves exactly that one
        // playing, and with AutoLaunch re-enabling the emitter brings the count back to 2.
        emitter.Launch();
        emitter.Launch();
        Assert.Same(particle, Playing.First());
        emitter.Stop();
        Assert.Same(particle, Playing.Single());

        emitter.AutoLaunch = true;
        emitter.gameObject.SetActive(false);
        emitter.gameObject.SetActive(true);
        Assert.Equal(2, Playing.Length);
    }

    [Fact]
    public void CreateAndLaunchTakesTheActiveChildrenOrOnlyTheTypeAsked()
    {
        Build();
        var root = Emitter<FlyToChipParticle>("Root").gameObject;
        Emitter<FlyToResourcesParticle>("Child", root);
        Emitter<BoosterExchangeParticle>("Hidden", root).gameObject.SetActive(false);
        scene.Start();

        // Root and its active child launch, but the inactive Hidden emitter does not, giving 2.
        // After both typed calls, 3 are playing.
        FlyParticleBase.CreateAndLaunch(root, 1);
        Assert.Equal(2, Playing.Length);
        FlyParticleBase.CreateAndLaunch<FlyToChipParticle>(root, 1);
        FlyParticleBase.CreateAndLaunch<FlyToResourcesParticle>(root, 1);
        Assert.Equal(3, Playing.Length);
    }

    [Fact]
    public void ParticleEffectsAndDestroyersEndAfterDurationAndLifetime()
    {
        Build();
        var slots = scene.Add("Slots");
        scene.Start();
        // Builds a 0.5 s effect with either a ParticleDestroyer or a ParticleEffect set to layer
        // Effects, order 7 and the given killAfterLifetime.
        GameObject Effect(bool kill, bool destroyer)
        {
            var effect = new GameObject("Effect");
            effect.AddComponent<ParticleSystem>().startLifetime = 0.5f;
            effect.AddComponent<Renderer>();
            if (destroyer) effect.AddComponent<ParticleDestroyer>();
            else
            {
                var settings = effect.AddComponent<ParticleEffect>();
                (settings.sortingLayer, settings.sortingOrder, settings.killAfterLifetime) = ("Effects", 7, kill);
            }
            return effect;
        }
        var killed = Effect(true, false);
        var kept = Effect(false, false);
        var destroyed = Effect(true, true);
        EngineHost.Step();
        // After one step the ParticleEffect is moved under Slots and applies its sorting to the
        // Renderer.
        Assert.Equal((slots.transform, "Effects", 7), (killed.transform.parent, killed.GetComponent<Renderer>().sortingLayerName, killed.GetComponent<Renderer>().sortingOrder));

        // Both killing objects are still alive at 1.4 s and gone by 1.5 s. The one with
        // killAfterLifetime off stays.
        EngineHost.Run(1.4f);
        Assert.True(killed && destroyed);
        EngineHost.Run(0.1f);
        Assert.True(killed == null && destroyed == null && kept);
    }
}
