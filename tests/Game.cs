/*
 * Wraps one booted scene for a test. The constructor sends Host output into log, clears Host
 * errors and boots Runner in a data folder, and Dispose restores console output and asserts that
 * no error was recorded. Do, the indexer and Get reach Runner by object path, and Field reads
 * instance fields of any access by reflection. Host state is static and shared, so the assembly
 * turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One running scene, as the start builds it, in a fresh data folder.
public sealed class Game : IDisposable
{
    public readonly string data;
    public readonly List<string> log = new List<string>();

    public Game(bool device = false, string data = null)
    {
        // A new GUID folder per game starts with no saves, while passing an earlier folder reuses
        // its files.
        this.data = data ?? Path.Combine(Path.GetTempPath(), "vc-test-" + Guid.NewGuid().ToString("N"));
        Host.output = log.Add;
        Host.errors.Clear();
        Runner.Boot(this.data, device);
    }

    public void Do(params string[] lines) { foreach (string l in lines) Runner.Do(l); }
    public GameObject this[string path] { get { return Runner.Find(path); } }
    public T Get<T>(string path) { return this[path].GetComponent<T>(); }
    public constructor cons { get { return Get<constructor>("orbit_cam/camera"); } }
    public string state { get { return Field<string>(cons, "state"); } }
    public GameObject preview { get { return Field<GameObject>(cons, "temp_obj"); } }

    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    }

    // Picks part i and builds it on the joint at path.
    public void Build(int part, string joint)
    {
        Do("send GUI/constructor/elements/buttons/button(Clone)#" + part + " OnClick", "click " + joint, "wait 0.2", "send orbit_cam/camera Create");
    }

    public void Constructor() { Do("send orbit_cam/camera Help_q_No"); }

    // From the constructor: "PART JOINT" builds, anything else is a typed event.
    public static Game Built(params string[] steps)
    {
        var g = new Game();
        g.Constructor();
        foreach (string s in steps)
        {
            string[] p = s.Split(' ');
            if (char.IsDigit(s[0])) g.Build(int.Parse(p[0]), p[1]);
            else g.Do(s);
        }
        return g;
    }

    public void Dispose()
    {
        // Output is restored before the assertion, so a failing check leaves no hook into this
        // game's log.
        Host.output = Console.WriteLine;
        Assert.Empty(Host.errors);
    }
}
