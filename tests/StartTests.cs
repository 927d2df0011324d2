/*
 * Tests for what happens when the game starts, each running inside a disposable Game harness that
 * holds a data directory, a log and a state name. The harness drives the scene through "wait",
 * "send" and key commands, and the tests then check GUI objects by path. The trial tests reuse or
 * pre-seed that directory's PlayerPrefs.txt so the countdown carries across starts. Curver,
 * lineika and tests are also checked directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene comes up, trial and licence, tutorial, choosing a part, editor aids.
public class StartTests
{
    [Fact]
    public void Scene_start_makes_a_localised_button_per_part_and_asks_for_the_tutorial()
    {
        using (var g = new Game())
        {
            Transform buttons = g["GUI/constructor/elements/buttons"].transform;
            // Each entry in cons.objs should have its own button, so the counts must match.
            Assert.Equal(g.cons.objs.Length, buttons.childCount);
            Assert.Equal("Box", buttons.GetChild(1).Find("Text").GetComponent<Text>().text);
            Assert.Same(g.cons.objs[1].GetComponent<menu_image>().img, buttons.GetChild(1).Find("Image").GetComponent<Image>().sprite);
            Assert.True(Directory.Exists(Path.Combine(g.data, "saves")));
            Assert.True(g["GUI/help_q"].activeSelf);
            Assert.Equal("Create", g.Get<Text>("GUI/constructor/build/Text").text);
            Assert.Contains("Analytics: event GameStart First LoadLevel", g.log);
            g.Do("wait 2");
            Assert.True(g.Get<AudioSource>("music").volume > 0.05f);
            Assert.Equal(19, g["light"].transform.eulerAngles.x, 2);
        }
        // The culture is switched only after the first game has been disposed. The finally block
        // restores it, so later tests don't pick up the Russian labels.
        CultureInfo ui = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            using (var g = new Game())
                Assert.Equal("Ящик", g["GUI/constructor/elements/buttons"].transform.GetChild(1).Find("Text").GetComponent<Text>().text);
        }
        finally { CultureInfo.CurrentUICulture = ui; }
    }

    /// <summary>
    /// Reads the stored trial clock from the prefs file. Substring(9) drops the nine characters of
    /// "TimeEnds=", so "TimeEnds=3" gives 3. Invariant parsing keeps a decimal point readable when
    /// the current culture is Russian.
    /// </summary>
    static float TimeEnds(Game g)
    {
        string line = File.ReadAllLines(Path.Combine(g.data, "PlayerPrefs.txt")).First(l => l.StartsWith("TimeEnds="));
        return float.Parse(line.Substring(9), CultureInfo.InvariantCulture);
    }

    [Fact]
    public void Trial_counts_down_across_starts_and_the_refused_licence_unlocks_nothing()
    {
        // Both values are declared outside the first using block so the second Game can reopen the
        // same data directory and compare the clock.
        string data;
        float first;
        using (var g = new Game())
        {
            data = g.data;
            Assert.Contains("NotLicensed", g.log);
            g.Do("wait 3");
            first = TimeEnds(g);
            // After three seconds of play the saved value must fall in this window.
            Assert.InRange(first, 2390, 2399);
        }
        using (var g = new Game(data: data))
        {
            g.Do("wait 2");
            // The second start resumes from the saved value, so its clock must already be below
            // the first reading.
            Assert.True(TimeEnds(g) < first);
            g.cons.BuyGame();
            Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=com.example.constructor", g.log);
            Assert.True(Application.quit);
        }
    }

    [Fact]
    public void Trial_ends_with_the_licence_message_and_a_low_clock_is_set_to_ten()
    {
        // A fresh directory seeded with a prefs file starts the game with a trial clock of 3.
        string data = Path.Combine(Path.GetTempPath(), "vc-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "TimeEnds=3\n");
        using (var g = new Game(data: data))
        {
            // The seeded value of 3 is raised on start, so it now reads between 9 and 10.
            Assert.InRange(TimeEnds(g), 9, 10);
            // Waiting 11 seconds runs past that raised clock, which brings up the licence message
            // and hides the main GUI.
            g.Do("wait 11");
            Assert.True(g["gui_lic/license_mess"].activeSelf);
            Assert.False(g["GUI"].activeSelf);
            Assert.Equal("lienseerror", g.state);
        }
    }

    [Fact]
    public void Tutorial_walks_the_help_windows_and_ends_in_the_constructor()
    {
        using (var g = new Game())
        {
            g.Do("send orbit_cam/camera Help_q_Yes");
            Assert.True(g["GUI/helps/scrool_help"].activeSelf);
            // The destroy label only becomes "Building" after the destr message, and the state
            // stays help while the tutorial runs.
            g.Do("send orbit_cam/camera destr");
            Assert.Equal("Building", g.Get<Text>("GUI/constructor/destroy/Text").text);
            Assert.Equal("help", g.state);
            g.Do("send orbit_cam/camera SroolHelpNext");
            Assert.True(g["GUI/helps/build_help"].activeSelf);
            Assert.True(g.Get<Animator>("GUI/help_cursor").GetBool("build"));
            g.Do("send orbit_cam/camera BuildHelpNext");
            Assert.True(g["GUI/helps/destroy_help"].activeSelf);
            Assert.True(g.Get<Animator>("help_obj").GetBool("destroy"));
            // The last help step closes the help panel, puts the label back to "Erasing" and
            // returns to the constructor state.
            g.Do("send orbit_cam/camera DestroyHelpNext");
            Assert.False(g["GUI/helps"].activeSelf);
            Assert.Equal("Erasing", g.Get<Text>("GUI/constructor/destroy/Text").text);
            Assert.Equal("constructor", g.state);
        }
    }

    [Fact]
    public void Part_button_chooses_that_part_and_its_picture()
    {
        using (var g = new Game())
        {
            g.Constructor();
            // The asserts expect this button to pick objs[1], its preview and its menu image.
            g.Do("send GUI/constructor/elements/buttons/button(Clone)#1 OnClick");
            Assert.Same(g.cons.objs[1], g.cons.obj);
            Assert.Same(g.cons.objs_prewievs[1], g.cons.obj_priwiev);
            Assert.Same(g.cons.objs[1].GetComponent<menu_image>().img, g.Get<Image>("GUI/constructor/obj_img").sprite);
        }
    }

    [Fact]
    public void Editor_aids_draw_the_curve_and_log_measures()
    {
        Vector3[] points = { Vector3.zero, Vector3.up, Vector3.right, Vector3.forward, Vector3.one };
        Vector3[] curve = Curver.MakeSmoothCurve(points, 10);
        // Five points at ten samples each give 50 curve points. The curve keeps both end points
        // unchanged.
        Assert.Equal(50, curve.Length);
        Assert.True(curve[0] == points[0] && curve[49] == points[4]);
        using (var g = new Game())
        {
            var go = new GameObject("aids");
            Curver c = go.AddComponent<Curver>();
            c.objs = points.Select(p => new GameObject("p") { transform = { position = p } }.transform).ToArray();
            g.Do("wait 0.02");
            // An open curve draws 49 segments between its 50 points, and turning on isCircular
            // adds the one closing segment.
            Assert.Equal(49, Gizmos.lines.Count);
            c.isCircular = true;
            g.Do("wait 0.02");
            Assert.Equal(50, Gizmos.lines.Count);

            var ruler = new GameObject("lineika");
            new GameObject("1").transform.SetParent(ruler.transform);
            new GameObject("2") { transform = { position = new Vector3(3, 4, 0) } }.transform.SetParent(ruler.transform);
            ruler.AddComponent<lineika>();
            g.Do("wait 0.02");
            // The ruler's children sit at the origin and at (3, 4, 0), which are 5 apart, so 5
            // should appear in the log.
            Assert.Contains("5", g.log);

            var probe = new GameObject("probe");
            Rigidbody body = probe.AddComponent<Rigidbody>();
            tests t = probe.AddComponent<tests>();
            t.r = probe.transform;
            g.Do("hold space", "release space");
            // Holding space for one step should leave an x velocity of 2 scaled by the fixed time
            // step.
            Assert.Equal(new Vector3(2, 0, 0) * Time.fixedDeltaTime, body.velocity);
            t.Down();
            t.Up();
            Assert.Contains("down", g.log);
            Assert.Contains("up", g.log);
        }
    }
}
