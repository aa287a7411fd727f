// Runs the example's scenes from typed commands, one test at a time, each with its own
// PlayerPrefs file and a fixed random seed; collects what the console prints.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly List<string> output = new List<string>();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Debug.output = output.Add;
        UnityEngine.Random.InitState(7);
        Host.Start();
    }

    /// <summary>Runs the commands, one a line.</summary>
    protected void Play(string commands)
    {
        foreach (string line in commands.Split('\n'))
        {
            Host.Execute(line);
        }
    }

    /// <summary>What the command prints.</summary>
    protected List<string> Printed(string command)
    {
        int from = output.Count;
        Host.Execute(command);
        return output.GetRange(from, output.Count - from);
    }

    /// <summary>What `show` prints now.</summary>
    protected List<string> Show()
    {
        return Printed("show");
    }

    /// <summary>The `show` line of the element NAME, or null when it is not visible.</summary>
    protected string Element(string name)
    {
        return Show().Find(line => line == name || line.StartsWith(name + " "));
    }

    protected static T Find<T>(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
    }

    public void Dispose()
    {
        Debug.output = Console.WriteLine;
        File.Delete(prefs);
    }
}
