/*
 * Grants powerups directly to the game manager and fires each one with a double tap. It then
 * checks the clones, hitpoints, velocities, time scale and log lines each powerup leaves behind.
 * Use records every name, so the final check against Scenes.PowerupNames requires each powerup to
 * be used exactly once. Targets with hitpoints are built through Engine.Build to measure damage
 * and push. One long run covers all the powerups in order, so effects left by earlier ones, such
 * as shields, stopped time and bullets still flying, are present during later checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerupTests : GameTest
{
    /// <summary>
    /// The middle wait runs as a host command here, with the same 0.1 s gap between the two taps.
    /// </summary>
    static void DoubleTap()
    {
        Host.Execute("tap");
        Host.Execute("wait 0.1");
        Host.Execute("tap");
    }

    static PowerUp[] Pickups() { return Object.FindObjectsOfType<PowerUp>(); }

    /// <summary>
    /// Distance on the x-z plane, ignoring height: for example (3, 9, 4) and (0, 0, 0) give 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { return new Vector2(a.x - b.x, a.z - b.z).magnitude; }

    static GameObject[] Active(string name)
    {
        return ((GameObject[])Object.FindObjectsOfType(typeof(GameObject))).Where(g => g.name == name).ToArray();
    }

    readonly List<string> used = new List<string>();

    /// <summary>
    /// Each use must end with the dash title back to DASH, showing the held item was spent.
    /// </summary>
    void Use(string name)
    {
        used.Add(name);
        // A pickup collected meanwhile would replace the item held.
        foreach (PowerUp p in Pickups()) p.Remove();
        Game.PowerupPicked(name);
        DoubleTap();
        Assert.Equal("DASH", Text("DashTitle"));
    }

    /// <summary>A target on the enemy layer, as the waves' enemies are.</summary>
    static Hitpoints Target(Vector3 position, int hp)
    {
        Hitpoints target = null;
        Engine.Build(() =>
        {
            // A sphere collider of radius 5 and a rigidbody without gravity let blasts hit and
            // push the target without it falling.
            GameObject go = Scenes.Make("Target", null, Scenes.EnemyLayer);
            go.transform.position = position;
            go.AddComponent<SphereCollider>().radius = 5f;
            go.AddComponent<Rigidbody>().useGravity = false;
            target = go.AddComponent<Hitpoints>();
            target.hp = hp;
        });
        return target;
    }

    [Fact]
    public void PickupEveryNineSecondsIsPulledInNamedAndUsedByDoubleTap()
    {
        Boot();
        foreach (string name in new[] { "SHIELD", "GRID", "BLADE" }) GeneralManager.Instance.AddItemToPowerupPool(name);
        StartGame();
        float z = Craft.transform.position.z;
        DoubleTap();
        // With no item held, a double tap dashes 85 to 95 units along z and leaves one dash trail.
        Assert.InRange(Craft.transform.position.z - z, 85f, 95f);
        Assert.Single(Active("DashTrail(Clone)"));
        Assert.Equal("DASH", Text("DashTitle"));

        // There is no pickup at 7.9 s and exactly one by 8.4 s. It lies within 100 units of the
        // craft and at flight height.
        Wait(7.9f);
        Assert.Empty(Pickups());
        Wait(0.5f);
        PowerUp pickup = Pickups().Single();
        Assert.InRange(Flat(pickup.transform.position, Craft.transform.position), 0f, 100f);
        Assert.Equal(Game.flightHeight, pickup.transform.position.y);
        // The craft flies away from a pickup left 40 units behind it, inside the magnet's reach.
        pickup.transform.position = Craft.transform.position - Craft.transform.forward * 40f;
        Wait(0.1f);
        Assert.True(pickup.gameObject.activeSelf);
        // After 0.1 s the pickup has been pulled to within 30 units, and by 0.4 s it is collected,
        // leaving one PickedFlash.
        Assert.InRange(Flat(pickup.transform.position, Craft.transform.position), 0f, 30f);
        Wait(0.3f);
        Assert.False(pickup.gameObject.activeSelf);
        Assert.Single(Active("PickedFlash(Clone)"));
        // The item received is powerupPool[1], SHIELD. Its name replaces DASH until a double tap
        // uses it, which sets shield type 1.
        string next = GeneralManager.Instance.powerupPool[1].myName;
        Assert.Equal("SHIELD", next);
        Assert.Equal(next, Text("DashTitle"));
        Assert.Equal(next + "\nREADY", Text("CurrentPowerup"));
        DoubleTap();
        Assert.Equal(1, Game.getActiveShieldType());
        Assert.Equal("DASH", Text("DashTitle"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EveryPowerupHasItsEffect()
    {
        Boot();
        GeneralManager.Instance.DebugAddAllPowerups();
        GeneralManager.Instance.AddItemToPowerupPool("STASIS");
        GeneralManager.Instance.AddItemToPowerupPool("DOPPELGANGER");
        StartGame();
        // The first wave's two enemies come out.
        for (int i = 0; i < 300 && Game.myEnemyTargets.Count < 2; i++) Engine.Frame();
        Transform craft = Craft.transform;

        Use("STASIS");
        Assert.NotEmpty(Game.myEnemyTargets);
        Assert.All(Game.myEnemyTargets, e => Assert.Equal(Vector3.zero, e.GetComponent<Rigidbody>().velocity));
        // MISSILES logs one missile per target held still by the stasis.
        int locked = Game.myEnemyTargets.Count;
        Use("MISSILES");
        Assert.Contains("Launch " + locked + " missiles", log.ToString());
        Assert.NotEmpty(Active("HomingMissile(Clone)"));

        Use("SMART BOMB");
        Assert.False(Craft.GetComponent<BoxCollider>().enabled);
        // A target 60 units to the right of the smart bomb drops from 30 to 10 hitpoints and is
        // pushed along +x. Within 0.8 s the smart bomb has become a single Bomb.
        Hitpoints near = Target(Active("SmartBomb(Clone)").Single().transform.position + Vector3.right * 60f, 30);
        Wait(0.8f);
        Assert.Empty(Active("SmartBomb(Clone)"));
        Assert.Single(Active("Bomb(Clone)"));
        Assert.Equal(10, near.hp);
        Assert.True(near.GetComponent<Rigidbody>().velocity.x > 0f);

        string[] shields = { "SHIELD", "SUPER SHIELD", "HYPER SHIELD" };
        // Shield levels 1 to 3 each put one Shield clone at the craft's position, with the
        // matching mesh and texture, and switch the craft's collider off.
        for (int i = 0; i < 3; i++)
        {
            Use(shields[i]);
            Engine.Frame();
            Assert.Equal(i + 1, Game.getActiveShieldType());
            Assert.False(Craft.GetComponent<BoxCollider>().enabled);
            GameObject shield = Active("Shield(Clone)").Single();
            Assert.Equal(craft.position, shield.transform.position);
            Assert.Equal("shield mesh " + (i + 1), shield.GetComponent<MeshFilter>().mesh.name);
            Assert.Equal("shield texture " + (i + 1), shield.GetComponent<Renderer>().material.mainTexture.name);
        }

        Use("180");
        // 180 fires 7 weak bullets, and 360 fires 12.
        Assert.Equal(7, Active("WeakPowerupBullet(Clone)").Length);
        // The 180's four volleys and their bullets are gone before the 360 fires.
        Wait(2.8f);
        Assert.Empty(Active("OneEighty(Clone)"));
        Use("360");
        Assert.Equal(12, Active("WeakPowerupBullet(Clone)").Length);

        Use("LASER 360");
        // LASER 360 stops the game while the laser turns. At 1 s the laser is at 175 to 190
        // degrees, and by 2.2 s the game runs again.
        Assert.True(Game.isStopped());
        Assert.Single(Active("LaserSword(Clone)"));
        Wait(1f);
        Assert.InRange(Active("Laser").Single().transform.localEulerAngles.y, 175f, 190f);
        Wait(1.2f);
        Assert.False(Game.isStopped());

        // Each of these five powerups leaves its own clone within 1 unit of the craft on the x-z
        // plane.
        foreach (string gun in new[] { "SUPER SHOT", "HYPER SHOT", "HEAVY FIRE", "HYPERBOLE", "BLADE" }) Use(gun);
        foreach (string gun in new[] { "SuperShot", "HyperShot", "HeavyFire", "Hyperbole", "Blade" })
        {
            Assert.InRange(Flat(Active(gun + "(Clone)").Single().transform.position, craft.position), 0f, 1f);
        }
        int strong = Active("StrongPowerupBullet(Clone)").Length;
        Use("BIG GUN");
        // BIG GUN adds exactly one strong bullet.
        Assert.Equal(strong + 1, Active("StrongPowerupBullet(Clone)").Length);
        Use("DOPPELGANGER");
        Assert.InRange(Flat(Active("Doppelganger(Clone)").Single().transform.position, craft.position), 30f, 34f);
        Use("SWARM");
        // SWARM places all six satellites at 35 ± 0.5 units from the craft.
        Assert.Equal(6, Enumerable.Range(0, 6).Count(i => Mathf.Abs(Flat(Active("satellite_" + i).Single().transform.position, craft.position) - 35f) < 0.5f));
        Use("PLASMA HOUND");
        Assert.InRange(Flat(Active("PlasmaHound(Clone)").Single().transform.position, craft.position), 40f, 50f);
        Use("GRID");
        // GRID costs a target 90 units to the right one hitpoint by the next frame.
        Hitpoints crossed = Target(craft.position + Vector3.right * 90f, 5);
        Engine.Frame();
        Assert.Equal(4, crossed.hp);
        // A killer in stay mode, as a scene may set it, loses one hitpoint each time the stay reaches its threshold.
        TriggerKiller stay = null;
        Hitpoints held = Target(craft.position + Vector3.back * 1000f, 5);
        Engine.Build(() =>
        {
            stay = Scenes.Killer(Scenes.Make("StayKiller"), new Vector3(20f, 20f, 20f));
            stay.transform.position = held.transform.position;
            stay.useTriggerStay = true;
            stay.useHitpoints = true;
            stay.hitpoints = 3;
        });
        // After 1 s the stay killer has gone from 3 to 2 hitpoints and is still active.
        Wait(1f);
        Assert.True(stay.gameObject.activeSelf);
        Assert.Equal(2, stay.hitpoints);
        Use("ROW");
        // ROW sends out two rows facing along and against the craft's right, so their dot products
        // round to -1 and 1.
        Assert.Equal(new[] { -1f, 1f }, Active("Row(Clone)").Select(r => Mathf.Round(Vector3.Dot(r.transform.forward, craft.right))).OrderBy(d => d));
        // Craft bullets are counted before CLEANSE, which must then leave at least that many
        // flashes plus one big flash.
        int flying = ((GameObject[])Object.FindObjectsOfType(typeof(GameObject))).Count(g => g.layer == Scenes.CraftBulletLayer);
        Assert.InRange(flying, 10, 1000);
        Use("CLEANSE");
        Assert.Single(Active("BigFlash(Clone)"));
        Assert.InRange(Active("Flash(Clone)").Length, flying, 1000);

        Use("NUKE BOMBER");
        // The bomber flies at a speed of 60, and one bomb is present after 1.6 s.
        Assert.Equal(60f, Active("NukeBomber(Clone)").Single().GetComponent<Rigidbody>().velocity.magnitude, 1);
        Wait(1.6f);
        Assert.Single(Active("Bomb(Clone)"));
        Use("AMOK");
        Wait(0.5f);
        // AMOK drives the craft at a speed of 200 with its collider off.
        Assert.Equal(200f, Craft.GetComponent<Rigidbody>().velocity.magnitude, 1);
        Assert.False(Craft.GetComponent<BoxCollider>().enabled);
        // A shield taken during the amok keeps the craft untouchable after the amok ends.
        Game.ActivateShield(6f);
        Wait(3f);
        Assert.True(Game.isShieldActive());
        Assert.False(Craft.GetComponent<BoxCollider>().enabled);
        Use("SLOWMO");
        // SLOWMO sets timeScale to 0.3.
        Assert.Equal(0.3f, Time.timeScale);
        Assert.Equal(Scenes.PowerupNames.OrderBy(n => n), used.OrderBy(n => n));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
