using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GTA;
using GTA.Native;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One script run by the host program, as a player would drive it from typed commands.
/// </summary>
internal sealed class Session
{
    private readonly StringWriter output = new StringWriter();
    private readonly ScriptHost host;

    public static IEnumerable<object[]> AllScripts
    {
        get
        {
            return typeof(USE_NO_FALLBACK).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Script))).Select(t => t.Name).OrderBy(n => n).Select(n => new object[] { n });
        }
    }

    /// <summary>
    /// Starts the script in the given working directory; by default the test folder, which holds
    /// the shipped settings file under scripts\.
    /// </summary>
    public Session(string script, string directory = null)
    {
        Environment.CurrentDirectory = directory ?? AppDomain.CurrentDomain.BaseDirectory;
        host = new ScriptHost(script, output);
        Started = Take();
    }

    public string Started { get; }

    /// <summary>
    /// The native calls of the last step.
    /// </summary>
    public List<NativeCall> Calls { get; private set; } = new List<NativeCall>();

    /// <summary>
    /// Runs one command and its frame; returns what they printed.
    /// </summary>
    public string Step(string command)
    {
        int before = Function.Calls.Count;
        host.Run(command);
        Calls = Function.Calls.Skip(before).ToList();
        return Take();
    }

    private string Take()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }
}
