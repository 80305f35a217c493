using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine and the game keep their world in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (SceneBuilder, Commands), in a data folder of its own and with
/// the game's static state as a new process has it, so each test begins as a fresh start.
/// </summary>
public sealed class TestGame : IDisposable
{
    private static readonly List<KeyValuePair<FieldInfo, object>> s_listStatics = new List<KeyValuePair<FieldInfo, object>>();
    // What the statics held before a restore stays reachable: a finalizer (ADMgr's) would otherwise
    // run on the finalizer thread while the next test changes the statics it reads.
    private static readonly List<object> s_listRetired = new List<object>();
    private static bool s_bServerStarted = false;

    public readonly GameScene scene;
    public readonly Commands commands;
    public readonly StringWriter output = new StringWriter();
    public readonly string dataFolder;
    private readonly bool m_bOwnFolder;

    /// <summary>
    /// A start on the given data folder (a new empty one when null), with the test switches that
    /// DDJni.isTestOn answers true for (comma-separated).
    /// </summary>
    public TestGame(string strDataFolder = null, string strTestSwitches = "")
    {
        if (!s_bServerStarted)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Start());
            s_bServerStarted = true;
        }
        m_bOwnFolder = strDataFolder == null;
        dataFolder = strDataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataFolder);
        Environment.SetEnvironmentVariable("GAME_TEST_SWITCHES", strTestSwitches);
        EngineLoop.SetDataFolder(dataFolder);
        EngineLoop.Reset();
        RestoreStatics();
        scene = SceneBuilder.Build();
        commands = new Commands(output);
    }

    /// <summary>
    /// Runs command lines as the host reads them.
    /// </summary>
    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            commands.Run(line);
        }
    }

    /// <summary>
    /// What `show` prints now.
    /// </summary>
    public string Show()
    {
        StringWriter writer = new StringWriter();
        ScreenPrinter.Show(writer);
        return writer.ToString();
    }

    /// <summary>
    /// Quits, then starts again on the same data folder.
    /// </summary>
    public TestGame Restart(string strTestSwitches = "")
    {
        commands.Quit();
        return new TestGame(dataFolder, strTestSwitches);
    }

    public void Dispose()
    {
        commands.Quit();
        EngineLoop.Reset();
        if (m_bOwnFolder)
        {
            try
            {
                Directory.Delete(dataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Puts every static field of the game, the host and the stand-ins outside the engine back to
    /// its value after type initialisation (collections refilled with what they held then).
    /// </summary>
    private static void RestoreStatics()
    {
        if (s_listStatics.Count == 0)
        {
            TakeStatics();
        }
        foreach (KeyValuePair<FieldInfo, object> pair in s_listStatics)
        {
            FieldInfo field = pair.Key;
            s_listRetired.Add(field.GetValue(null));
            if (pair.Value is object[] items && field.FieldType != typeof(object[]))
            {
                object collection = field.IsInitOnly ? field.GetValue(null) : Activator.CreateInstance(field.FieldType);
                Refill(collection, items);
                if (!field.IsInitOnly)
                {
                    field.SetValue(null, collection);
                }
            }
            else if (!field.IsInitOnly)
            {
                field.SetValue(null, pair.Value);
            }
        }
    }

    private static void TakeStatics()
    {
        Assembly[] assemblies = { typeof(GameManager).Assembly, typeof(SceneBuilder).Assembly, typeof(GameServer).Assembly };
        HashSet<Type> setTypes = new HashSet<Type>();
        foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
        {
            for (Type t = type; t != null && t.Assembly != typeof(object).Assembly; t = t.BaseType)
            {
                if (!t.ContainsGenericParameters && (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("UnityEngine.UI.Extensions")))
                {
                    setTypes.Add(t);
                }
            }
        }
        foreach (Type type in setTypes)
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral)
                {
                    continue;
                }
                object value = field.GetValue(null);
                if (IsRefillable(field.FieldType) && value != null)
                {
                    value = value is IDictionary dic ? Entries(dic) : ((IEnumerable)value).Cast<object>().ToArray();
                }
                else if (field.IsInitOnly)
                {
                    continue;
                }
                s_listStatics.Add(new KeyValuePair<FieldInfo, object>(field, value));
            }
        }
    }

    private static object[] Entries(IDictionary dic)
    {
        List<object> listEntries = new List<object>();
        IDictionaryEnumerator enumerator = dic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            listEntries.Add(enumerator.Entry);
        }
        return listEntries.ToArray();
    }

    private static bool IsRefillable(Type type)
    {
        return type.IsGenericType && !type.IsInterface && (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)) && type.GetConstructor(Type.EmptyTypes) != null;
    }

    private static void Refill(object collection, object[] items)
    {
        if (collection is IDictionary dic)
        {
            dic.Clear();
            foreach (object item in items)
            {
                DictionaryEntry entry = (DictionaryEntry)item;
                dic.Add(entry.Key, entry.Value);
            }
        }
        else
        {
            IList list = (IList)collection;
            list.Clear();
            foreach (object item in items)
            {
                list.Add(item);
            }
        }
    }
}
