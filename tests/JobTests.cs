/*
 * These tests drive the example with the same commands the host reads, then check the engine's
 * objects and the static fields of Scenes directly. Helpers place prefab copies straight into grid
 * cells with Instantiate and turn cell numbers into screen pixels, so tests can fill rows or drag
 * blocks without waiting for the spawner. Blocks and effects are found through FindObjectsOfType,
 * which sees only active objects. The later tests add effect behaviours to bare objects in the
 * Menu scene and just let frames pass.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

// Each test begins at the example's start, in the Menu scene. The engine's state is global: the
// tests stay in one class, which xunit runs serially.
public class JobTests
{
    public JobTests()
    {
        // With the button cleared, the frame Start runs sees it up, so a press left held by an
        // earlier test ends there and the next press is a fresh OnMouseDown.
        Input.mouseButton = false;
        Scenes.Start();
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Scenes.Run(command);
    }

    /// <summary>
    /// Passes when the vectors lie within 0.01 units of each other.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).sqrMagnitude < 1e-4f);

    static T Add<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

    /// <summary>
    /// This gives the screen pixels of a cell's centre with the camera at the origin: Cell(2, 3) is
    /// "200 275", which maps to world (-1, -1.25).
    /// </summary>
    static string Cell(int column, int row) => $"{100 + 50 * column} {125 + 50 * row}";

    // Prefab 0 is a pair of blocks side by side, 1 a wooden block, 2 a TNT.
    static GameObject Put(int prefab, int column, int row) => Object.Instantiate(Scenes.Spawner.ShapesPrefabs[prefab],
        new Vector3((column - 4) * 0.5f, (row - 6) * 0.5f + 0.25f, 0), Quaternion.identity);

    // Pairs on columns 0 to 7, and the prefab on the column.
    static GameObject Row(int row, int prefab, int column)
    {
        foreach (int pair in new[] { 0, 2, 4, 6 })
            Put(0, pair, row);
        return Put(prefab, column, row);
    }

    static Block[] Blocks() => Object.FindObjectsOfType<Block>();

    static Block[] Blocks(GameObject shape) => Blocks().Where(b => b.transform.parent == shape.transform).ToArray();

    /// <summary>
    /// Counts by height only: blocks below the grid top at y 3 are counted, so a newly spawned
    /// shape at 3.75 is left out but blocks right of the grid are counted.
    /// </summary>
    static int BlocksInGrid() => Blocks().Count(b => b.transform.position.y < 3);

    static int EffectsNamed(string name) => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.gameObject.name == name);

    [Fact]
    public void Play_in_the_menu_loads_the_game()
    {
        Assert.True(Scenes.Menu);
        Run("click Play");
        Assert.True(!Scenes.Menu && Scenes.Grid);
    }

    [Fact]
    public void Spawner_puts_a_shape_at_once_then_every_delay_but_none_while_paused()
    {
        Run("click Play");
        int Shapes() => Blocks().Select(b => b.transform.parent).Distinct().Count();
        Assert.Equal(1, Shapes());
        Assert.Equal(new Vector3(0, 3.75f, 0), Blocks()[0].transform.position);
        Run("wait 9.8");
        Assert.Equal(1, Shapes());
        Run("wait 0.2");
        // The two waits bracket the spawn delay near ten seconds of game time.
        Assert.Equal(2, Shapes());
        Run("click Pause", "wait 11");
        Assert.Equal(2, Shapes());
    }

    [Fact]
    public void Dragging_a_block_moves_its_spring_anchor_and_shows_the_line_until_release()
    {
        Run("click Play");
        SpringJoint2D spring = Blocks()[0].GetComponent<SpringJoint2D>();
        // Pressing at "300 775" hits the spawned block at world (0, 3.75), and the move drags it
        // to (-1, -1.25).
        Run("press 300 775", "move " + Cell(2, 3));
        Vector3 end = new(-1, -1.25f, -1);
        Assert.True(spring.enabled && Line.enabled);
        Assert.Equal(end, Line.GetPosition(0));
        Assert.Equal(end, Line.GetPosition(1));
        Run("release");
        Assert.False(spring.enabled || Line.enabled);
    }

    [Fact]
    public void Grid_draws_each_block_in_its_cell_and_ignores_blocks_outside()
    {
        Run("click Play");
        Put(1, 3, 2);
        Put(0, 8, 0);
        Run("wait 0.05");
        Color[] expected = Enumerable.Repeat(Scenes.Grid.EmptyColor, Grid.Width * Grid.Height).ToArray();
        // Cells are indexed as x + y × Width. The Pair put at column 8 fills only cell 8, because
        // its second block lands at x 2.5, right of the grid.
        expected[3 + 2 * Grid.Width] = expected[8] = Scenes.Grid.FullColor;
        Assert.Equal(expected, expected.Select((_, i) => Scenes.Grid.Texture.GetPixel(i % Grid.Width, i / Grid.Width)));
    }

    [Fact]
    public void A_full_row_clears_with_poofs_and_detached_joints_but_a_row_with_a_gap_stays()
    {
        Run("click Play");
        // The wooden block at column 9 lies outside the grid, so row 3 keeps a gap at column 8.
        Row(3, 1, 9);
        Block outside = Blocks(Row(1, 0, 8))[1];
        Run("press " + Cell(0, 1));
        // The nine grid blocks of row 1 are gone, giving nine poofs. Row 3's nine blocks and the
        // pair's outside block remain, which makes 10.
        Assert.Equal(10, BlocksInGrid());
        Assert.Empty(outside.Connected);
        Assert.Empty(outside.GetComponents<FixedJoint2D>());
        Assert.Equal(9, EffectsNamed("Poof"));
        Assert.True(Effects.Source.isPlaying && Effects.Source.clip == Effects.PoofSound);
        Assert.False(Line.enabled);
    }

    [Fact]
    public void A_block_whose_neighbour_is_gone_drops_the_dangling_joint()
    {
        Run("click Play");
        Block[] pair = Blocks(Put(0, 2, 2));
        Object.Destroy(pair[1].gameObject);
        // The destroy is carried out at the end of the one frame this wait runs, so the neighbour
        // is gone before DetachFromConnected.
        Run("wait 0.02");
        pair[0].DetachFromConnected();
        Run("wait 0.02");
        Assert.Empty(pair[0].Connected);
        Assert.Empty(pair[0].GetComponents<FixedJoint2D>());
    }

    [Fact]
    public void Clearing_a_wooden_block_adds_wood_that_a_new_game_reads_back()
    {
        // Removing the file resets the stored count, which PlayerPrefs keeps in woodCount.pref.
        File.Delete("woodCount.pref");
        Run("click Play");
        Row(0, 1, 8);
        Run("wait 0.1");
        Assert.Equal(1, Manager.WoodCount);
        Assert.Equal("x 1", Manager.WoodCountText.text);
        Run("click PlayAgain");
        Assert.Equal("x 1", Manager.WoodCountText.text);
    }

    [Fact]
    public void A_cleared_tnt_explodes_once_and_clears_the_blocks_near_it_even_when_blasts_meet()
    {
        Run("click Play");
        Row(1, 2, 8);
        // Row 1 clears with its TNT at column 8. A Pair at columns 7 and 8 of row 2 and a second
        // TNT at column 8 of row 3 sit above it, and one wooden block stays far off at column 0 of
        // row 5.
        Put(0, 7, 2);
        Put(2, 8, 3);
        Put(1, 0, 5);
        Run("wait 0.1");
        Assert.Equal(2, EffectsNamed("Explosion"));
        Assert.True(Effects.ExplosionSource.isPlaying);
        Assert.Equal(1, BlocksInGrid());
    }

    [Fact]
    public void The_danger_zone_ramps_its_alpha_while_touched_and_falls_back_when_left_in_time()
    {
        // Cell(4, 10) is world (0, 2.25), which lies inside the danger zone.
        Run("click Play", "press 300 775", "move " + Cell(4, 10), "release", "wait 1.5");
        Assert.InRange(Zone.color.a, 0.55f, 0.7f);
        Run("press " + Cell(4, 10), "move " + Cell(4, 5), "release");
        Assert.Equal(0.2f, Zone.color.a);
        Run("wait 3");
        Assert.False(Manager.GameOver);
    }

    [Fact]
    public void Blocks_left_in_the_danger_zone_end_the_game_and_stop_spawning()
    {
        Run("click Play", "press 300 775", "move " + Cell(4, 10), "release", "wait 3.5");
        Assert.True(Manager.GameOver && Manager.DarkPanel.activeSelf && Manager.GameOverPopup.activeSelf);
        int blocks = Blocks().Length;
        Run("wait 11");
        Assert.Equal(blocks, Blocks().Length);
    }

    [Fact]
    public void Pause_stops_game_time_until_closed_or_the_scene_is_left()
    {
        Run("click Play", "click Pause");
        Assert.True(Time.timeScale == 0 && Manager.DarkPanel.activeSelf && Manager.PausePanel.activeSelf);
        Run("click Close");
        Assert.True(Time.timeScale == 1 && !Manager.DarkPanel.activeSelf && !Manager.PausePanel.activeSelf);
        Run("click Pause", "click Menu");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Menu_and_play_again_load_their_scenes()
    {
        Run("click Play");
        Grid first = Scenes.Grid;
        Run("click PlayAgain");
        Assert.True(Scenes.Grid && !first);
        Run("click Menu");
        Assert.True(Scenes.Menu && !Scenes.Grid);
    }

    [Fact]
    public void AutoDestructShuriken_destroys_or_deactivates_its_object_within_half_a_second_of_its_particles()
    {
        Run("click Play");
        GameObject destroyed = Object.Instantiate(Effects.PoofPrefab, default, Quaternion.identity);
        GameObject deactivated = Object.Instantiate(Effects.ExplosionPrefab, default, Quaternion.identity);
        deactivated.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        // Particles last one second after a copy is enabled, so both copies are still on at 0.9
        // seconds, and by 1.6 seconds one is destroyed while the other is only inactive.
        Run("wait 0.9");
        Assert.True(destroyed && destroyed.activeSelf && deactivated.activeSelf);
        Run("wait 0.7");
        Assert.True(!destroyed && deactivated && !deactivated.activeSelf);
    }

    [Fact]
    public void AutoStopLoopedEffect_stops_its_particles_and_translate_once_after_each_enable()
    {
        var particles = Add<ParticleSystem>();
        GameObject go = particles.gameObject;
        var move = go.AddComponent<CFX_Demo_Translate>();
        go.AddComponent<CFX_AutoStopLoopedEffect>();
        // The stop falls between 2.4 and 2.6 seconds after the object was enabled, and the
        // translate is disabled along with the particles.
        Run("wait 2.4");
        Assert.True(particles.IsAlive(true) && move.enabled);
        Run("wait 0.2");
        Assert.False(particles.IsAlive(true) || move.enabled);
        move.enabled = true;
        Run("wait 3");
        Assert.True(move.enabled);
        // Reactivating the object enables its behaviours again, so the stop repeats about 2.5
        // seconds later.
        go.SetActive(false);
        go.SetActive(true);
        Run("wait 2.6");
        Assert.False(particles.IsAlive(true) || move.enabled);
    }

    [Fact]
    public void AutoRotate_turns_by_rotation_degrees_a_second()
    {
        var rotate = Add<CFX_AutoRotate>();
        rotate.rotation = new(0, 0, 90);
        // Sixty frames at 90 degrees a second turn the object 90° about z, which takes the x axis
        // to up.
        Run("wait 1");
        Near(Vector3.up, rotate.transform.rotation * new Vector3(1, 0, 0));
    }

    [Fact]
    public void RandomDir_turns_each_axis_between_min_and_max()
    {
        var dir = Add<CFX_Demo_RandomDir>();
        dir.min = new(0, 10, 0);
        dir.max = new(0, 20, 0);
        Run("wait 0.02");
        Vector3 forward = dir.transform.rotation * Vector3.forward;
        Assert.Equal(0, forward.y, 4);
        Assert.InRange(forward.x, 0.17f, 0.35f); // sin 10° to sin 20°
    }

    [Fact]
    public void RandomDirectionTranslate_moves_along_its_masked_shifted_direction_with_gravity_drift()
    {
        var move = Add<CFX_Demo_RandomDirectionTranslate>();
        move.speed = 1;
        move.baseDir = new(1, 0, 0);
        move.gravity = true;
        Run("wait 1");
        Vector3 p = move.transform.position;
        // After one second at speed 1 along x, with gravity drift, the object is at (1, -9.81).
        // Its z is random and only range-checked.
        Near(new Vector3(1, -9.81f, p.z), p);
        Assert.InRange(p.z, 0.001f, 1.001f);
    }

    [Fact]
    public void RotateCamera_turns_around_its_centre_while_rotating_is_on()
    {
        // The switch is static, so the test sets it before the behaviour runs and clears it again
        // at the end.
        CFX_Demo_RotateCamera.rotating = true;
        var camera = Add<CFX_Demo_RotateCamera>();
        camera.rotationCenter = new GameObject("centre").transform;
        camera.transform.position = new(1, 0, 0);
        camera.speed = 90;
        Run("wait 1");
        // A quarter turn about the centre at the origin moves (1, 0, 0) to (0, 0, -1).
        Near(new Vector3(0, 0, -1), camera.transform.position);
        CFX_Demo_RotateCamera.rotating = false;
        Run("wait 1");
        Near(new Vector3(0, 0, -1), camera.transform.position);
    }

    [Fact]
    public void Translate_moves_along_its_local_axis_after_a_random_turn_about_z()
    {
        var move = Add<CFX_Demo_Translate>();
        move.speed = 1;
        move.axis = new(1, 0, 0);
        Run("wait 1");
        // The object has moved one unit along its own turned x axis.
        Near(move.transform.rotation * new Vector3(1, 0, 0), move.transform.position);
        Near(new Vector3(0, 0, 1), move.transform.rotation * Vector3.forward);
    }
}
