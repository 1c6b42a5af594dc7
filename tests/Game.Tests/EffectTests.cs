using UnityEngine;
using Xunit;

// The board's effects.
public class EffectTests
{
    [Fact]
    public void AMonsterHurtParticleStopsAfterItsDurationAndThenTheNextOnePlays()
    {
        GameScene.BootToSplash();
        cEffectController effects = cEffectController.Instance;
        effects.f_Monster_Hurt_Particle_Effect(new Vector2i(100, 100));
        Engine.Frame();
        GameObject particle = Engine.Find("particle_monster_hurt(Clone)");
        Assert.True(particle != null, "no particle");

        // one at a time: a second hurt while it plays adds none
        effects.f_Monster_Hurt_Particle_Effect(new Vector2i(100, 100));
        Engine.Frame();
        Assert.Same(particle, Engine.Find("particle_monster_hurt(Clone)"));

        // the ParticleSystem stops after its 0.5 s; cParticleController calls back and destroys it
        Assert.True(Engine.FramesUntil(() => particle == null, 60), "the particle never stopped");
        effects.f_Monster_Hurt_Particle_Effect(new Vector2i(100, 100));
        Engine.Frame();
        Assert.NotNull(Engine.Find("particle_monster_hurt(Clone)"));
    }
}
