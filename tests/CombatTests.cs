/*
 * Checks combat through the running stage: wave spawning, the player gun's choice of target,
 * missile locks, hits on the craft, shield timing and how each pooled bullet kind hits. Each test
 * starts a game, often turns off the spawner, the gun or the craft's collider or movement so that
 * only the behaviour under test acts, and then advances time with Wait, WaitUntil or single
 * frames. The helpers share the scene's SpawnWavesMaster and ObjectPooler and the Game object, so
 * they work only after StartGame. Results are read back as hit points, active flags, target lists,
 * on-screen texts and log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Counts live objects of a type, such as missiles in flight or shield visuals.
    /// </summary>
    static T[] Active<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

    /// <summary>A wave's first enemy type, held still where the test puts it.</summary>
    static GameObject Enemy(Vector3 at, int hp = 2)
    {
        // The enemy prefab comes from the running stage's spawner, so this helper is only used
        // after StartGame.
        GameObject prefab = UnityEngine.Object.FindObjectOfType<SpawnWavesMaster>().waves[0].enemyPrefab[0];
        GameObject enemy = UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
        enemy.GetComponent<NPC>().enabled = false;
        enemy.GetComponent<Hitpoints>().hp = hp;
        return enemy;
    }

    /// <summary>No waves: only the test's enemies are about.</summary>
    static void StopWaves()
    {
        UnityEngine.Object.FindObjectOfType<SpawnWavesMaster>().enabled = false;
    }

    /// <summary>The power-up held, then a double tap.</summary>
    static void Use(string powerup)
    {
        Game.PowerupPicked(powerup);
        Host.Execute("tap");
        Wait(0.1f);
        Host.Execute("tap");
    }

    /// <summary>A pooled bullet launched as the guns do: placed, aimed, activated.</summary>
    static void Fire(GameObject bullet, Vector3 from, Vector3 direction)
    {
        bullet.transform.position = from;
        // LookRotation turns the bullet's forward (z) axis along direction.
        bullet.transform.rotation = Quaternion.LookRotation(direction);
        bullet.SetActive(true);
    }

    [Fact]
    public void WavesSpawnAroundTheCraftAndEndInAStageClear()
    {
        // Starting from 2, the count becomes 3 after the first wave and 5 after the stage's three
        // waves, since progress moves in thirds.
        PlayerPrefs.SetInt("CumulativeWaveCount", 2);
        StartGame();
        WaitUntil(() => Game.getAliveEnemyCount() > 0);
        float first = Time.time;
        Assert.Equal("* WAVE 1 *", Text("Infoboard"));
        Assert.Equal(1, Game.getCurrentWave());
        // Spawned enemies sit on the craft's height, 108 to 111 units away.
        Vector3 gap = Game.myEnemyTargets[0].transform.position - Craft.transform.position;
        Assert.Equal(0f, gap.y);
        Assert.InRange(gap.magnitude, 108f, 111f);
        WaitUntil(() => Active<NPC>().Any(n => n.name.StartsWith("enemy_ID2__")));
        // The second enemy type appears about a second after the first; the check compares to one
        // decimal place.
        Assert.Equal(1f, Time.time - first, 1);

        WaitUntil(() => Game.wavesProgress.value > 0f);
        Assert.Equal(1f / 3f, Game.wavesProgress.value);
        Assert.Equal(3, PlayerPrefs.GetInt("CumulativeWaveCount"));
        Assert.True(GeneralManager.Instance.isPowerupUnlocked("SHIELD"));

        HashSet<string> infos = new HashSet<string>();
        // Each step records the infoboard text and hits every enemy for 9, within 30 s; a copy is
        // iterated because dying enemies leave myEnemyTargets, as the gun test shows.
        WaitUntil(() =>
        {
            infos.Add(Text("Infoboard"));
            foreach (GameObject enemy in Game.myEnemyTargets.ToArray()) enemy.GetComponent<Hitpoints>().GotHit(9, "test");
            return Game.isGameOver();
        }, 30f);
        Assert.Contains("* WAVE 2 *", infos);
        Assert.Contains("* FINAL WAVE *", infos);
        Assert.True(Game.didPlayerWon());
        Assert.Equal(1f, Game.wavesProgress.value);
        Assert.Equal(5, PlayerPrefs.GetInt("CumulativeWaveCount"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void GunShootsTheClosestEnemyInRangeUntilItExplodes()
    {
        StartGame();
        StopWaves();
        // The craft hovers, so the distances stay as set.
        Craft.GetComponent<Rigidbody>().isKinematic = true;
        Vector3 at = Craft.transform.position;
        // At 40, 70 and 150 units, the gun takes the nearest first; the enemy at 150 is never
        // shot, so the gun's range lies between 70 and 150.
        GameObject near = Enemy(at + Vector3.right * 40f), mid = Enemy(at + Vector3.left * 70f), far = Enemy(at + Vector3.back * 150f);
        foreach (GameObject enemy in new[] { near, mid, far }) Game.AddEnemyTarget(enemy);
        WaitUntil(() => near.GetComponent<Hitpoints>().hp < 2);
        // While near is being hit, mid is untouched, so the gun keeps one target until it is gone.
        Assert.Equal(2, mid.GetComponent<Hitpoints>().hp);
        WaitUntil(() => !near.activeSelf);
        Assert.Single(Active<ParticleTree>());
        WaitUntil(() => !mid.activeSelf);
        Wait(1f);
        Assert.True(far.activeSelf);
        Assert.Equal(2, far.GetComponent<Hitpoints>().hp);
        // Destroyed enemies leave both the enemy list and the lock list.
        Assert.Equal(new[] { far }, Game.myEnemyTargets);
        Assert.DoesNotContain(near, Game.myTargets);
        Assert.DoesNotContain(mid, Game.myTargets);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LockedEnemiesAreMarkedAndMissilesFlyToThemOneByOne()
    {
        Boot();
        GeneralManager.Instance.AddItemToPowerupPool("MISSILES");
        StartGame();
        // Without the gun the enemies live to be locked; the craft is out of reach of their fire.
        Craft.GetComponentInChildren<PlayerGun>().enabled = false;
        Craft.GetComponent<BoxCollider>().enabled = false;
        WaitUntil(() => Game.myTargets.Count == 2);
        // One more frame lets the missile text catch up with the two locks.
        Engine.Frame();
        Assert.Equal("LAUNCH 2 MISSILES", Text("MissileText"));
        Assert.All(Game.myTargets, t => Assert.NotNull(t.GetComponentInChildren<AnimRotator>()));

        Use("MISSILES");
        Assert.Contains("Launch 2 missiles", log.ToString());
        // Missiles leave one at a time: one right after the double tap, a second 0.1 s later.
        Assert.Single(Active<BulletMovement>(), b => b.missile);
        Wait(0.1f);
        Assert.Equal(2, Active<BulletMovement>().Count(b => b.missile));
        WaitUntil(() => Game.getAliveEnemyCount() == 0, 4f);
        Assert.Empty(Game.myTargets);
        // With every enemy down, the locks are cleared and the missile text is emptied.
        Assert.Equal(string.Empty, Text("MissileText"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MissileLocksKeepTheFourNewest()
    {
        StartGame();
        GameObject[] enemies = new GameObject[5];
        for (int i = 0; i < enemies.Length; i++)
        {
            // Five enemies, 40 ahead, at x from -30 to 30 in steps of 15, each added a frame apart
            // so that the locks follow in that order.
            enemies[i] = Enemy(Craft.transform.position + new Vector3(i * 15f - 30f, 0f, 40f));
            Engine.Frame();
        }
        // The fifth lock pushes out the oldest, so enemies 1 to 4 stay locked and enemy 0 loses
        // its marker.
        Assert.Equal(enemies.Skip(1), Game.myTargets);
        Assert.Null(enemies[0].GetComponentInChildren<AnimRotator>());
        Assert.All(Game.myTargets, t => Assert.NotNull(t.GetComponentInChildren<AnimRotator>()));
        Assert.Equal("LAUNCH 4 MISSILES", Text("MissileText"));
    }

    [Fact]
    public void HitCraftBlinksShieldedAndIsLeftToTheGameManager()
    {
        StartGame();
        // The craft hovers with its gun off, so the first enemy comes close and fires; 3 hp survive two hits.
        Craft.GetComponent<Rigidbody>().isKinematic = true;
        Craft.GetComponentInChildren<PlayerGun>().enabled = false;
        Hitpoints hp = Craft.GetComponent<Hitpoints>();
        hp.hp = 3;
        WaitUntil(() => Game.getAliveEnemyCount() > 0);
        NPC enemy = Game.myEnemyTargets[0].GetComponent<NPC>();
        WaitUntil(() => hp.hp < 3);
        // The hit came only once the enemy was close, and it cost one point, 3 to 2.
        Assert.True(enemy.isClose());
        Assert.Equal(2, hp.hp);
        // After a hit the craft blinks with its collider off, and both are restored within 1.9 s.
        Assert.True(Craft.GetComponent<Blinky>().enabled);
        Assert.False(Craft.GetComponent<BoxCollider>().enabled);
        Wait(1.9f);
        Assert.False(Craft.GetComponent<Blinky>().enabled);
        Assert.True(Craft.GetComponent<BoxCollider>().enabled);

        hp.hp = 1;
        WaitUntil(() => hp.hp < 1);
        // A fatal hit leaves the craft object in place and ends the game.
        Assert.NotNull(Craft);
        Assert.True(Game.isGameOver());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ShieldTypesFollowTheDurationAndAreNeverShortened()
    {
        Boot();
        foreach (string shield in new[] { "SHIELD", "SUPER SHIELD", "HYPER SHIELD" }) GeneralManager.Instance.AddItemToPowerupPool(shield);
        StartGame();
        Use("SHIELD");
        Assert.Equal(1, Game.getActiveShieldType());
        // A frame passes so that the shield visual takes the new type's material.
        Engine.Frame();
        Assert.Equal("shield 1", Active<ShieldVisuals>().Single().rendi.material.name);
        Wait(1f);
        Use("SUPER SHIELD");
        Assert.Equal(2, Game.getActiveShieldType());
        Wait(1f);
        Use("HYPER SHIELD");
        // The hyper shield ends 6 s after pickup; the end time is taken here, before the weaker
        // SHIELD is picked up 1 s later.
        float ends = Time.time + 6f;
        Assert.Equal(3, Game.getActiveShieldType());
        Wait(1f);
        Use("SHIELD");
        // Picking up a weaker shield neither lowers the type nor shortens the time left: type 3
        // holds until 0.1 s before the end and is gone (-1) 0.1 s after it.
        Assert.Equal(3, Game.getActiveShieldType());
        Engine.Frame();
        Assert.Equal("shield 3", Active<ShieldVisuals>().Single().rendi.material.name);
        Wait(ends - Time.time - 0.1f);
        Assert.Equal(3, Game.getActiveShieldType());
        Wait(0.2f);
        Assert.Equal(-1, Game.getActiveShieldType());
        Assert.Empty(Active<ShieldVisuals>());
    }

    [Fact]
    public void BulletsHitOnlyTheirMaskPierceAndWearOff()
    {
        StartGame();
        StopWaves();
        ObjectPooler pool = ObjectPooler.current;
        // The shots start 100 units behind the craft; enemies with 10 hp stand 20 and 40 units
        // farther along the same line.
        Vector3 from = Craft.transform.position + Vector3.back * 100f;
        Hitpoints a = Enemy(from + Vector3.back * 20f, 10).GetComponent<Hitpoints>();
        Hitpoints b = Enemy(from + Vector3.back * 40f, 10).GetComponent<Hitpoints>();

        GameObject shot = pool.GetEnemyBullet();
        Fire(shot, from, Vector3.back);
        Wait(1f);
        // An enemy bullet passes through enemies: after a second it is still active and both keep
        // 10 hp.
        Assert.True(shot.activeSelf);
        Assert.Equal(10, a.hp);
        Assert.Equal(10, b.hp);

        shot = pool.GetPlayerBullet();
        Fire(shot, from, Vector3.back);
        Wait(0.3f);
        // A player bullet stops at the first enemy, a, and vanishes; b behind it is untouched.
        Assert.False(shot.activeSelf);
        Assert.InRange(a.hp, 8, 9);
        Assert.Equal(10, b.hp);

        int left = a.hp;
        shot = pool.GetStrongPowerupBullet();
        Fire(shot, from, Vector3.back);
        Wait(0.3f);
        // The strong power-up bullet pierces: it stays active and takes 3 to 4 hp from both
        // enemies.
        Assert.True(shot.activeSelf);
        Assert.InRange(left - a.hp, 3, 4);
        Assert.InRange(10 - b.hp, 3, 4);

        shot = pool.GetPlayerBullet();
        BulletDestroyScript life = shot.GetComponent<BulletDestroyScript>();
        // Aimed away from the enemies, the bullet keeps its lifespan past 1.9 s, starts blinking
        // once it runs out before 2.1 s, and is gone within a further 0.8 s.
        Fire(shot, from, Vector3.left);
        Wait(1.9f);
        Assert.True(life.isLifespanLeft());
        Assert.False(life.blinker.enabled);
        Wait(0.2f);
        Assert.False(life.isLifespanLeft());
        Assert.True(life.blinker.enabled);
        Wait(0.8f);
        Assert.False(shot.activeSelf);

        // A craft with a homing gun: the same pooled bullet, aimed away, turns to the enemy it is given.
        Craft.GetComponentInChildren<PlayerGun>().enabled = false;
        pool.PlayerBulletSettings(70, 1, true, false);
        left = b.hp;
        shot.GetComponent<BulletMovement>().SetHoming(b.transform);
        Fire(shot, from, Vector3.left);
        Wait(2f);
        // The redirected bullet takes exactly one point from b within 2 s.
        Assert.Equal(left - 1, b.hp);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MissilesRunOutAfterTheFourPooled()
    {
        Boot();
        GeneralManager.Instance.AddItemToPowerupPool("MISSILES");
        StartGame();
        StopWaves();
        // Only the missiles bring the enemies down.
        Craft.GetComponentInChildren<PlayerGun>().enabled = false;
        Hitpoints[] enemies = new Hitpoints[6];
        for (int i = 0; i < enemies.Length; i++)
        {
            // Six enemies, 60 ahead, at x from -50 to 50 in steps of 20.
            enemies[i] = Enemy(Craft.transform.position + new Vector3(i * 20f - 50f, 0f, 60f)).GetComponent<Hitpoints>();
            Game.AddEnemyTarget(enemies[i].gameObject);
        }
        Use("MISSILES");
        Wait(0.6f);
        Assert.Contains("Launch 6 missiles", log.ToString());
        Assert.Equal(4, Active<BulletMovement>().Count(b => b.missile));
        // The log asks for six missiles, but only four fly, and asking the pool for another gives
        // null while they are out.
        Assert.Null(ObjectPooler.current.GetHomingMissile(Craft.transform));
        Wait(5f);
        // The four missiles take down enemies 0 to 3; the last two stay alive.
        Assert.Equal(new[] { false, false, false, false, true, true }, enemies.Select(e => e.gameObject.activeSelf));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
