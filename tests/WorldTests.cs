/*
 * Checks the StagePopulate ground tiles laid on a 200-unit grid around the craft. It covers how
 * far tiles are taken away and their cells freed in StagePooler as the craft moves north. It also
 * covers the Tower tile that appears only after 45 seconds, with its special object shown only
 * during play. Tiles are named by cell and sorted so that whole layouts can be compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    static StagePopulate[] Tiles() { return Object.FindObjectsOfType<StagePopulate>(); }

    /// <summary>
    /// The world x and z are divided by 200; a tile at (-400, y, 200) becomes "-2_1".
    /// </summary>
    static string Cell(StagePopulate t) { return t.transform.position.x / 200 + "_" + t.transform.position.z / 200; }

    static string[] Cells() { return Tiles().Select(Cell).OrderBy(c => c).ToArray(); }

    static string[] Grid(int zMax, params string[] gaps)
    {
        // Columns run from -2 to 2 and rows from -2 to zMax. Grid(2) is 25 cells, and Grid(3) with
        // two gaps is 28.
        return (from x in Enumerable.Range(-2, 5) from z in Enumerable.Range(-2, zMax + 3) select x + "_" + z).Except(gaps).OrderBy(c => c).ToArray();
    }

    /// <summary>
    /// A tile's kind is read from the name of its first child, such as "TowerGround".
    /// </summary>
    static StagePopulate[] OfKind(string kind) { return Tiles().Where(t => t.allChildren[0].name == kind + "Ground").ToArray(); }

    [Fact]
    public void GroundFillsAroundTheCraftAndReturnsFarTiles()
    {
        Boot();
        Click("Play");
        // The loop runs at most 120 frames while waiting for the select scene.
        for (int i = 0; i < 120 && Scene != "select"; i++) Engine.Frame();
        GameObject sun = GameObject.Find("SUNLIGHT");
        Wait(0.5f);
        // The SUNLIGHT found first is gone after the wait, but a SUNLIGHT with a Light still
        // exists.
        Assert.True(sun == null);
        Assert.NotNull(GameObject.Find("SUNLIGHT").GetComponent<Light>());
        Assert.Equal(Grid(2), Cells());
        Assert.Equal(Vector3.zero, GameObject.Find("STARTER_GROUND_ZERO").transform.position);
        Assert.Single(OfKind("CrashSite"));

        Click("Next");
        Click("Go");
        Wait(0.5f);
        Assert.Equal(Grid(2), Cells());
        StagePopulate[] far = Tiles().Where(t => Cell(t) == "-2_-2" || Cell(t) == "2_-2").ToArray();
        Assert.Equal(2, far.Length);
        // The craft flies on into the tile north of the starter.
        Wait(2.5f);
        Assert.InRange(Craft.transform.position.z, 100f, 300f);
        // The grid gains row 3, and the two far corners of row -2 are dropped.
        Assert.Equal(Grid(3, "-2_-2", "2_-2"), Cells());
        Assert.All(far, t => Assert.False(t.gameObject.activeSelf));
        // Cell -2_-2 at (-400, -400) must be free again.
        Assert.False(StagePooler.current.isTaken(new Vector2(-400f, -400f)));
        Assert.Single(OfKind("CrashSite"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BrowsingAfter45SecondsBringsTheUncommonTileAndOneUniqueTile()
    {
        Boot();
        Click("Play");
        Wait(0.5f);
        Assert.Empty(OfKind("Tower"));
        Assert.Single(OfKind("CrashSite"));
        Wait(45f);
        // After 45 s, moving to the next stage builds a new preview that contains a Tower tile.
        Click("StageNext");
        Wait(0.5f);
        // The new preview replaces the old one whole, its unique tile too.
        Assert.Equal(Grid(2), Cells());
        StagePopulate tower = OfKind("Tower").Single();
        // No run is being played in the menu, so the tile's special object stays hidden.
        Assert.False(tower.specialObjects[0].activeSelf);
        Assert.Single(OfKind("CrashSite"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SpecialObjectsShowOnTilesLaidAfter45SecondsOfPlay()
    {
        StartGame();
        // No waves and a craft that stays put: only the time played counts.
        Object.FindObjectOfType<SpawnWavesMaster>().enabled = false;
        Craft.GetComponent<Rigidbody>().isKinematic = true;
        Wait(46f);
        Assert.Empty(OfKind("Tower"));
        // Moving the craft to z 400 (row 2) makes new tiles get laid after the 46 s of play.
        Craft.transform.position = new Vector3(0f, 74f, 400f);
        Wait(0.5f);
        GameObject radar = OfKind("Tower").Single().specialObjects[0];
        Assert.True(radar.activeInHierarchy);
        // The shown radar is expected to become a secondary target.
        Assert.Contains(radar, Game.mySecondaryTargets);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
