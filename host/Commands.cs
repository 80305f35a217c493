using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game a frame at a time and does what each command line says:
/// wait SECONDS | click NAME | tap X Y | drag X1 Y1 X2 Y2 | type NAME TEXT | key escape |
/// pause | resume | show | quit. NAME is an object's name, or the end of its path
/// ("CommonDialog/m_buttonClose"); "(Clone)" may be left out; "Name:N" is the N-th of that name.
/// </summary>
public class Commands
{
    public const float FRAME_TIME = 1f / 60f;
    private const int DRAG_FRAMES = 10;

    private readonly TextWriter m_output;
    private bool m_bQuit = false;

    public Commands(TextWriter output)
    {
        m_output = output;
    }

    /// <summary>
    /// After quit, or once the game itself quit (Application.Quit).
    /// </summary>
    public bool HasQuit
    {
        get { return m_bQuit || EngineLoop.HasQuit; }
    }

    /// <summary>
    /// Runs the lines until quit or the end of the input, which quits as well.
    /// </summary>
    public void RunAll(TextReader input)
    {
        string line;
        while (!HasQuit && (line = input.ReadLine()) != null)
        {
            Run(line);
        }
        Quit();
    }

    /// <summary>
    /// Runs one line; an error in it is reported and the game goes on.
    /// </summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#") || HasQuit)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "wait": Wait(Number(words, 1)); break;
                case "click": Click(Rest(line, 1)); break;
                case "tap": Tap(new Vector2(Number(words, 1), Number(words, 2))); break;
                case "drag": Drag(new Vector2(Number(words, 1), Number(words, 2)), new Vector2(Number(words, 3), Number(words, 4))); break;
                case "type": Type(words[1], Rest(line, 2)); break;
                case "key": Key(words[1]); break;
                case "pause": Pause(true); break;
                case "resume": Pause(false); break;
                case "show": ScreenPrinter.Show(m_output); break;
                case "quit": Quit(); break;
                default: m_output.WriteLine("error: unknown command: " + line); break;
            }
        }
        catch (Exception e)
        {
            m_output.WriteLine("error: " + line + ": " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Runs the frames of that much game time, faster than real time; each frame leaves a
    /// moment to the work the game waits on outside it (server requests).
    /// </summary>
    public void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / FRAME_TIME));
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Step(FRAME_TIME);
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Presses the active, interactable Button or Toggle of that name, as a tap on it would.
    /// </summary>
    public void Click(string name)
    {
        Selectable target = Find<Selectable>(name, sel => sel is Button || sel is Toggle, "button or toggle");
        Button button = target as Button;
        if (button != null)
        {
            button.onClick.Invoke();
        }
        else
        {
            Toggle toggle = (Toggle)target;
            toggle.isOn = !toggle.isOn;
        }
        EngineLoop.Step(FRAME_TIME);
    }

    public void Tap(Vector2 pt)
    {
        Touch(TouchPhase.Began, pt);
        Touch(TouchPhase.Ended, pt);
        EngineLoop.Step(FRAME_TIME);
    }

    public void Drag(Vector2 from, Vector2 to)
    {
        Touch(TouchPhase.Began, from);
        for (int i = 0; i <= DRAG_FRAMES; i++)
        {
            Touch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / DRAG_FRAMES));
        }
        Touch(TouchPhase.Ended, to);
        EngineLoop.Step(FRAME_TIME);
    }

    private void Touch(TouchPhase phase, Vector2 pt)
    {
        EngineLoop.SetTouch(pt.x, pt.y, phase);
        EngineLoop.Step(FRAME_TIME);
    }

    public void Type(string name, string text)
    {
        InputField target = Find<InputField>(name, input => true, "input");
        target.text = text;
        target.onEndEdit.Invoke(text);
        EngineLoop.Step(FRAME_TIME);
    }

    public void Key(string key)
    {
        if (key != "escape")
        {
            throw new ArgumentException("unknown key " + key);
        }
        EngineLoop.SetKey(KeyCode.Escape, true);
        EngineLoop.Step(FRAME_TIME);
        EngineLoop.SetKey(KeyCode.Escape, false);
        EngineLoop.Step(FRAME_TIME);
    }

    public void Pause(bool bPause)
    {
        EngineLoop.Pause(bPause);
        EngineLoop.Step(FRAME_TIME);
    }

    /// <summary>
    /// Ends the run as the engine does: OnApplicationQuit, then PlayerPrefs saved.
    /// </summary>
    public void Quit()
    {
        if (!m_bQuit)
        {
            m_bQuit = true;
            if (!EngineLoop.HasQuit)
            {
                EngineLoop.Quit();
            }
        }
    }

    /// <summary>
    /// The last active, interactable one of this kind whose name matches.
    /// </summary>
    private static T Find<T>(string name, Func<T, bool> isKind, string kind) where T : Selectable
    {
        T target = null;
        foreach (T sel in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (isKind(sel) && sel.isActiveAndEnabled && sel.interactable && Matches(sel.transform, name))
            {
                target = sel;
            }
        }
        if (target == null)
        {
            throw new ArgumentException("no active " + kind + " named " + name);
        }
        return target;
    }

    /// <summary>
    /// The object's name is the last part; the parts before it name its ancestors, in order but
    /// not necessarily next to each other ("ResultDialog/m_buttonDones1"). The "(Clone)" that
    /// Instantiate adds may be left out.
    /// </summary>
    private static bool Matches(Transform tf, string name)
    {
        string[] parts = name.Split('/');
        if (!SameName(tf, parts[parts.Length - 1]))
        {
            return false;
        }
        int i = parts.Length - 2;
        for (Transform p = tf.parent; p != null && i >= 0; p = p.parent)
        {
            if (SameName(p, parts[i]))
            {
                i--;
            }
        }
        return i < 0;
    }

    /// <summary>
    /// "Name:N" is the N-th (from 0) of the active siblings of that name, as `show` lists them
    /// ("BackgroundCell:2", a cell of a list).
    /// </summary>
    private static bool SameName(Transform tf, string name)
    {
        int colon = name.LastIndexOf(':');
        int index;
        if (colon > 0 && int.TryParse(name.Substring(colon + 1), out index))
        {
            return SameName(tf, name.Substring(0, colon)) && SiblingIndex(tf) == index;
        }
        return tf.name == name || tf.name == name + "(Clone)";
    }

    private static int SiblingIndex(Transform tf)
    {
        int index = 0;
        for (int i = 0; tf.parent != null && i < tf.GetSiblingIndex(); i++)
        {
            Transform sibling = tf.parent.GetChild(i);
            if (sibling.name == tf.name && sibling.gameObject.activeSelf)
            {
                index++;
            }
        }
        return index;
    }

    private static float Number(string[] words, int index)
    {
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The line from its word at index on (a name or a text may hold spaces).
    /// </summary>
    private static string Rest(string line, int index)
    {
        string[] words = line.Trim().Split((char[])null, index + 1, StringSplitOptions.RemoveEmptyEntries);
        return words.Length > index ? words[index] : string.Empty;
    }
}
