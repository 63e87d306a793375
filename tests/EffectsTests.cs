/*
 * Drives the game through the harness's boot and start helpers and checks visual effects over
 * time: the title logo bob, HUD pulses and blinking, camera shake, explosion sparks, border
 * texture cycling, off-screen pickup hints, helper components built into a run, and the material
 * factory's per-shader cache. Each test advances the engine with Engine.Frame, Wait or WaitUntil
 * and then reads transforms, renderers, text, files or the captured log, so every assertion
 * depends on elapsed game time. Most tests end by requiring Engine.ExceptionCount to be zero, so
 * no component threw while those frames ran.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : GameTest
{
    /// <summary>
    /// Keeps every GameObject from FindObjectsOfType whose name matches exactly, so clones are
    /// looked up by their "(Clone)" names; the array keeps FindObjectsOfType's order.
    /// </summary>
    static GameObject[] Active(string name)
    {
        return ((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject))).Where(g => g.name == name).ToArray();
    }

    [Fact]
    public void TitleLogoAndHudAnimate()
    {
        Boot();
        Transform logo = GameObject.Find("Logo").transform;
        float top = 0f;
        // Two hundred frames let the logo pass its high point. The running maximum must land
        // between 9.9 and 10, so the bob peaks at no more than 10. The final position must lie
        // between 5 and 9.5, which shows the logo is still moving and not parked at the top.
        for (int i = 0; i < 200; i++)
        {
            Engine.Frame();
            top = Mathf.Max(top, logo.localPosition.y);
        }
        Assert.InRange(top, 9.9f, 10f);
        Assert.InRange(logo.localPosition.y, 5f, 9.5f);

        StartGame();
        Transform info = GameObject.Find("Infoboard").transform;
        // The wave banner pulses. 0.3 s after the text appears its scale must be 1.15 to 1.2, and
        // 0.4 s later it must be exactly 1 again, so the pulse is over within 0.7 s.
        WaitUntil(() => Text("Infoboard") == "* WAVE 1 *", 10f);
        Wait(0.3f);
        Assert.InRange(info.localScale.x, 1.15f, 1.2f);
        Wait(0.4f);
        Assert.Equal(1f, info.localScale.x);
        // The last GUI label drawn must be the frame-rate readout.
        Assert.Equal("60 FPS", GUI.lastLabel);

        Game.StageClear();
        Wait(1.5f);
        Text unlocked = GameObject.Find("StageUnlocked").GetComponent<Text>();
        Assert.True(unlocked.enabled);
        Color first = unlocked.color;
        Wait(0.08f);
        // The unlocked text blinks between cyan and white, and samples 0.08 s apart must catch one
        // of each. Sorting both pairs by red (cyan 0, white 1) makes the check independent of
        // which colour came first.
        Assert.Equal(new[] { Color.cyan, Color.white }.OrderBy(c => c.r), new[] { first, unlocked.color }.OrderBy(c => c.r));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void CombatEffectsShakeSparkStrikeAndFlicker()
    {
        Boot();
        // SHIELD is added to the pool so a pickup can appear later. One HeliNext press selects the
        // craft whose beam is the LineRenderer checked below.
        GeneralManager.Instance.AddItemToPowerupPool("SHIELD");
        StartGame(heli: 1);
        LineRenderer beam = Craft.GetComponentInChildren<LineRenderer>();
        WaitUntil(() => beam.enabled, 10f);
        // The beam is drawn through nine points, the first at the beam's own transform position.
        Assert.Equal(9, beam.positionCount);
        Assert.Equal(beam.transform.position, beam.GetPosition(0));

        WaitUntil(() => GameObject.Find("BigFlash(Clone)") != null, 10f);
        Transform cam = Camera.main.transform;
        // One frame after the big flash appears, the camera must be off its rest point (0, 200, 0)
        // by more than 0.01 and at most 2.8. After 0.1 + 0.3 s of frames it must sit exactly at
        // rest again.
        Engine.Frame();
        Assert.InRange(Vector3.Distance(cam.localPosition, new Vector3(0f, 200f, 0f)), 0.01f, 2.8f);
        // The last matching explosion is taken. Its Sparks child must move within 0.1 s and stay
        // within 3 units of the explosion.
        GameObject explosion = Active("Explosion(Clone)").Last();
        Assert.True(explosion.GetComponent<ParticleSystem>().isPlaying);
        Transform sparks = explosion.transform.Find("Sparks");
        Vector3 spark = sparks.localPosition;
        Wait(0.1f);
        Assert.NotEqual(spark, sparks.localPosition);
        Assert.InRange(sparks.localPosition.magnitude, 0f, 3f);
        // A reused explosion shakes its sparks about their rest position again.
        for (int i = 0; i < 10; i++)
        {
            // Ten deactivate/activate cycles, one frame each, reuse the explosion. The sparks must
            // still be within 3 units afterwards, so offsets do not build up across reuses.
            explosion.SetActive(false);
            explosion.SetActive(true);
            Engine.Frame();
        }
        Assert.InRange(sparks.localPosition.magnitude, 0f, 3f);
        Wait(0.3f);
        Assert.Equal(new Vector3(0f, 200f, 0f), cam.localPosition);

        Renderer ring = Active("BorderMarker(Clone)")[0].GetComponent<Renderer>();
        // Samples the ring's texture name over 18 frames and keeps the distinct names sorted. All
        // three border textures, and no others, must appear within those frames.
        string[] textures = Enumerable.Range(0, 18).Select(i => { Engine.Frame(); return ring.material.mainTexture.name; }).Distinct().OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "border 1", "border 2", "border 3" }, textures);

        WaitUntil(() => GameObject.Find("Powerup(Clone)") != null, 10f);
        PowerUp pickup = GameObject.Find("Powerup(Clone)").GetComponent<PowerUp>();
        Renderer hint = pickup.transform.Find("OffscreenHint").GetComponent<Renderer>();
        Engine.Frame();
        // While the pickup is in view its hint renderer is off. Moving it 2000 units along z takes
        // it out of view, and within 0.05 s CurrentVisibility must report it invisible and the
        // hint must be on.
        Assert.True(pickup.GetComponent<CurrentVisibility>().isVisible);
        Assert.False(hint.enabled);
        pickup.transform.position += new Vector3(0f, 0f, 2000f);
        Wait(0.05f);
        Assert.False(pickup.GetComponent<CurrentVisibility>().isVisible);
        Assert.True(hint.enabled);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void HelpersBuiltIntoARunMoveSpawnAndCapture()
    {
        StartGame();
        Camera black = null;
        Transform mover = null, turner = null;
        Rigidbody wheel = null;
        GameObject target = null;
        // The helpers are created inside Engine.Build and handed out through the captured locals
        // for the checks below.
        Engine.Build(() =>
        {
            black = Scenes.Make("BlackCamera").AddComponent<Camera>();
            // There are two CameraBlack objects. The one given its camera must disable that
            // camera, and the one without a camera must be gone from the scene after 0.1 s.
            black.gameObject.AddComponent<CameraBlack>().myCam = black;
            Scenes.Make("SecondBlack").AddComponent<CameraBlack>();
            mover = Scenes.Make("Mover").AddComponent<TestMover>().transform;
            turner = Scenes.Make("Turner").AddComponent<DebugInputRotate>().transform;
            wheel = Scenes.Make("Wheel").AddComponent<Rigidbody>();
            wheel.useGravity = false;
            // With acceleration 10, holding UpArrow for 0.5 s gives about 10 × 0.5 = 5. The check
            // below expects an x angular velocity between -5.1 and -4.8.
            ExampleWheelController controller = wheel.gameObject.AddComponent<ExampleWheelController>();
            controller.acceleration = 10f;
            controller.motionVectorRenderer = wheel.gameObject.AddComponent<MeshRenderer>();
            target = Scenes.Make("Tower");
            // OtherTarget puts the tower in Game.mySecondaryTargets. Deactivating the tower must
            // remove it from that list at once, with no frame run in between.
            target.AddComponent<OtherTarget>();
            GameObject cop = Scenes.Make("Cop");
            cop.AddComponent<Rigidbody>().useGravity = false;
            // The cop template is inactive and serves only as the spawner's enemy type. With
            // maxCops 3, exactly three cops must exist after the later 2.5 s wait.
            cop.SetActive(false);
            SpawnerCS spawner = Scenes.Make("Spawner").AddComponent<SpawnerCS>();
            spawner.enemyType = new[] { cop };
            spawner.maxCops = 3;
        });
        Wait(0.1f);
        Assert.False(black.enabled);
        Assert.Null(GameObject.Find("SecondBlack"));
        Assert.Contains(target, Game.mySecondaryTargets);
        target.SetActive(false);
        Assert.DoesNotContain(target, Game.mySecondaryTargets);

        Host.Execute("hold RightArrow 0.5");
        // Holding RightArrow for 0.5 s must leave the DebugInputRotate object at a yaw of 70
        // degrees, compared to whole degrees.
        Assert.Equal(70f, turner.eulerAngles.y, 0);
        Host.Execute("hold UpArrow 0.5");
        Assert.Equal(100f, wheel.maxAngularVelocity);
        // The material's _MotionAmount is -angularVelocity.x / 100, which uses the same 100 as
        // maxAngularVelocity. With x near -5 this is about 0.05.
        Assert.Equal(-wheel.angularVelocity.x / 100f, wheel.GetComponent<Renderer>().material.GetFloat("_MotionAmount"));
        Assert.InRange(wheel.angularVelocity.x, -5.1f, -4.8f);
        // Since the build, 0.1 + 0.5 + 0.5 = 1.1 s have passed, and by then the mover must be 10
        // to 12 units along z.
        Assert.InRange(mover.position.z, 10f, 12f);
        // Half the sway to the left at the start, then 15 * (1 - cos 1.1 s) back to the right.
        Assert.InRange(mover.position.x, 0.5f, 1.5f);

        // Spawned cops are named ENEMY_0 to ENEMY_2. The newly spawned one is found by set
        // difference against the cops present before.
        Func<GameObject[]> cops = () => Active("ENEMY_0").Concat(Active("ENEMY_1")).Concat(Active("ENEMY_2")).ToArray();
        GameObject[] before = cops();
        WaitUntil(() => cops().Length > before.Length, 10f);
        Transform cop = cops().Except(before).Single().transform;
        // A new cop appears 110 units from the craft, checked to two decimals. It faces the craft:
        // its forward vector dotted with the direction to the craft is 1 to three decimals.
        Assert.Equal(110f, Vector3.Distance(cop.position, Craft.transform.position), 2);
        Assert.Equal(1f, Vector3.Dot(cop.forward, (Craft.transform.position - cop.position).normalized), 3);
        Wait(2.5f);
        Assert.Equal(3, cops().Length);

        // As a scene may set them: a flare with a random lifespan, reused many times, and a mark
        // removed after a second out of view.
        GameObject flare = null;
        CurrentVisibility mark = null;
        Engine.Build(() =>
        {
            flare = Scenes.Make("Flare");
            ObjectDestroyer life = flare.AddComponent<ObjectDestroyer>();
            life.lifespan = 2f;
            life.randomize = true;
            mark = Scenes.Make("Mark").AddComponent<CurrentVisibility>();
            mark.gameObject.AddComponent<MeshRenderer>();
            mark.transform.position = Craft.transform.position;
            mark.removeNotVisible = true;
            mark.removeAfter = 1f;
        });
        // Thirty deactivate/activate cycles reuse the flare. After the last reuse it must still be
        // active at 1.0 s (0.1 + 0.9) and inactive by 2.3 s.
        for (int i = 0; i < 30; i++)
        {
            flare.SetActive(false);
            flare.SetActive(true);
        }
        Wait(0.1f);
        Assert.True(mark.isVisible);
        // The mark is moved out of view after it has been seen. With removeAfter 1 it must still
        // be active 0.9 s later and deactivated by 1.2 s.
        mark.transform.position += new Vector3(0f, 0f, 2000f);
        Wait(0.9f);
        Assert.True(flare.activeSelf);
        Assert.True(mark.gameObject.activeSelf);
        Wait(0.3f);
        Assert.False(mark.gameObject.activeSelf);
        Wait(1f);
        Assert.False(flare.activeSelf);

        // Each run gets a unique temp folder. The finally block removes both that folder and the
        // folder + "1" sibling that receives the shots.
        string folder = Path.Combine(Path.GetTempPath(), "capture-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            Engine.Build(() => Scenes.Make("Capture").AddComponent<VideoCaptureCS>().kansio = folder);
            int first = Time.frameCount + 1;
            Wait(0.1f);
            // While capturing, deltaTime must be exactly 1/30 s. Shots go to folder + "1", not
            // into folder itself. They are six consecutive frames starting with the frame after
            // the build, named with four-digit padding, for example frame 12 becomes "shot
            // 0012.png".
            Assert.Equal(1f / 30f, Time.deltaTime);
            Assert.Empty(Directory.GetFiles(folder));
            string[] shots = Directory.GetFiles(folder + "1").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(Enumerable.Range(first, 6).Select(f => string.Format("shot {0:D04}.png", f)), shots);
        }
        finally
        {
            Directory.Delete(folder, true);
            if (Directory.Exists(folder + "1")) Directory.Delete(folder + "1", true);
        }
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MaterialFactoryKeepsOneMaterialPerShader()
    {
        // Creating a Shader registers its name for lookup. The factory names each material "PostFX
        // - " plus the last path segment and returns the same instance for a repeated name.
        Shader bloom = new Shader("Hidden/Post FX/Bloom");
        MaterialFactory factory = new MaterialFactory();
        Material material = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", material.name);
        Assert.Same(bloom, material.shader);
        Assert.Same(material, factory.Get("Hidden/Post FX/Bloom"));
        // An unknown name throws ArgumentException with the name in parentheses. Once the shader
        // has been registered, the same Get succeeds, so a failed lookup is not remembered.
        ArgumentException e = Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Grain"));
        Assert.Equal("Shader not found (Hidden/Post FX/Grain)", e.Message);
        new Shader("Hidden/Post FX/Grain");
        Material grain = factory.Get("Hidden/Post FX/Grain");
        Assert.Equal("PostFX - Grain", grain.name);

        // Dispose destroys the cached materials, and after one frame the overloaded == reports
        // them as null. The factory stays usable and builds a new material on the next Get.
        factory.Dispose();
        Engine.Frame();
        Assert.True(material == null && grain == null);
        Material again = factory.Get("Hidden/Post FX/Bloom");
        Assert.False(again == null);
        Assert.NotSame(material, again);
    }
}
