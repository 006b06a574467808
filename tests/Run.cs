// Drives the example's scenes through the stand-in's frame loop: a seeded run with a PlayerPrefs file of its own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Run : IDisposable
{
    public readonly string Prefs;
    public readonly Session Session;

    public Run(int seed = 1, string prefs = null)
    {
        Prefs = prefs ?? Path.GetTempFileName();
        File.Delete(Prefs);
        Session = new Session(seed, Prefs);
    }

    public string Do(params string[] lines)
    {
        string last = null;
        foreach (var line in lines) Assert.DoesNotContain("error", last = Session.Do(line));
        return last;
    }

    // No script threw.
    public void Dispose() => Assert.Empty(Host.errors);
}
