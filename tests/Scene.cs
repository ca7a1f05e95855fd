using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and Game hold static state, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene that the example's player builds from its command lines.
/// </summary>
public static class Scene
{
    public static Player Fresh()
    {
        Host.Reset();
        Game.levelnum = 0;
        Game.oldlevelnum = 0;
        Game.load = false;
        Game.exitnum = 0;
        Array.Clear(Game.lnum);
        Array.Clear(Game.passNum);
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        return new Player();
    }

    /// <summary>
    /// Plays the lines and returns what the game printed; no script may throw meanwhile.
    /// </summary>
    public static string Play(this Player player, params string[] lines)
    {
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        StringWriter printed = new StringWriter();
        StringWriter thrown = new StringWriter();
        Console.SetOut(printed);
        Console.SetError(thrown);
        try
        {
            foreach (string line in lines)
            {
                player.Run(line);
            }
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        Assert.Equal("", thrown.ToString());
        return printed.ToString();
    }

    /// <summary>
    /// The pieces on screen.
    /// </summary>
    public static List<GameObject> Pieces()
    {
        return Find<Rigidbody2D>().ConvertAll(body => body.gameObject);
    }

    /// <summary>
    /// The scripts of type T in the scene.
    /// </summary>
    public static List<T> Find<T>()
    {
        List<T> found = new List<T>();
        foreach (GameObject go in Host.objects)
        {
            T t = go.GetComponent<T>();
            if (t != null)
            {
                found.Add(t);
            }
        }
        return found;
    }

    public static int Count(string printed, string line)
    {
        return Array.FindAll(printed.Split(Environment.NewLine), l => l == line).Length;
    }
}
