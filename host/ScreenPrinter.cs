/*
 * Writes a text snapshot of the screen to the given writer. A "screen:" section walks the Canvas
 * hierarchy depth-first, one line per active object, with Describe adding its UI components. A
 * "sprites:" section lists the visible sprite renderers, sorted by the Order keys, with the Path
 * names and rounded screen positions. Camera.main must exist whenever at least one renderer is
 * listed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// `show`: what the screen holds. First the active objects under the Canvas, one a line,
/// indented by depth, with their texts, images' sprites, buttons, toggles, inputs and sliders;
/// then every visible SpriteRenderer (the cards) with its sprite and its point on the screen.
/// </summary>
public static class ScreenPrinter
{
    public static void Show(TextWriter output)
    {
        output.WriteLine("screen:");
        // If no object named Canvas is found, only the "screen:" header is printed.
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            // Depth 1 indents the Canvas line by two spaces, and each level below adds two more.
            PrintUI(canvas.transform, 1, output);
        }
        output.WriteLine("sprites:");
        List<SpriteRenderer> renderers = new List<SpriteRenderer>();
        foreach (SpriteRenderer sr in Object.FindObjectsOfType<SpriteRenderer>())
        {
            // Renderers that are disabled, inactive in the hierarchy or without a sprite are left
            // out.
            if (sr.enabled && sr.gameObject.activeInHierarchy && sr.sprite != null)
            {
                renderers.Add(sr);
            }
        }
        // Ordinal comparison works on these keys because sibling indexes are padded to four
        // digits, so index 9 ("0009") sorts before index 10 ("0010").
        renderers.Sort((a, b) => string.CompareOrdinal(Order(a.transform), Order(b.transform)));
        Camera cam = Camera.main;
        foreach (SpriteRenderer sr in renderers)
        {
            // Screen coordinates come out in pixels and are rounded to whole numbers for printing.
            Vector3 pt = cam.WorldToScreenPoint(sr.transform.position);
            output.WriteLine("  {0} {1} ({2}, {3})", Path(sr.transform), sr.sprite.name,
                Mathf.RoundToInt(pt.x), Mathf.RoundToInt(pt.y));
        }
    }

    private static void PrintUI(Transform tf, int depth, TextWriter output)
    {
        StringBuilder line = new StringBuilder();
        line.Append(' ', depth * 2).Append(tf.name);
        Describe(tf.gameObject, line);
        output.WriteLine(line.ToString());
        for (int i = 0; i < tf.childCount; i++)
        {
            Transform child = tf.GetChild(i);
            // An inactive child is skipped together with its whole subtree.
            if (child.gameObject.activeSelf)
            {
                PrintUI(child, depth + 1, output);
            }
        }
    }

    /// <summary>
    /// Each enabled component found appends its own tag in this fixed order, so an object with both
    /// an Image and a RawImage gets two image= entries.
    /// </summary>
    private static void Describe(GameObject go, StringBuilder line)
    {
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            line.Append(" text=\"").Append(Escape(text.text)).Append('"');
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
        {
            line.Append(" image=").Append(image.sprite.name);
        }
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null && raw.enabled && raw.texture != null)
        {
            line.Append(" image=").Append(raw.texture.name);
        }
        Button button = go.GetComponent<Button>();
        if (button != null && button.enabled)
        {
            line.Append(button.interactable ? " [button]" : " [button off]");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null && toggle.enabled)
        {
            line.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
        }
        InputField input = go.GetComponent<InputField>();
        if (input != null && input.enabled)
        {
            line.Append(" [input \"").Append(Escape(input.text)).Append("\"]");
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null && slider.enabled)
        {
            // The value prints with two decimals, so 0.5 gives "[slider 0.50]".
            line.Append(" [slider ").Append(slider.value.ToString("0.00")).Append(']');
        }
    }

    private static string Escape(string text)
    {
        // Backslashes are doubled first so the ones added for newlines and quotes are not doubled
        // again, and null prints as an empty string.
        return text == null ? string.Empty : text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"");
    }

    /// <summary>
    /// The path below the scene root: "Cards/Heart_7/front/num".
    /// </summary>
    private static string Path(Transform tf)
    {
        string path = tf.name;
        // The loop stops before the root, so the root's name is dropped: Root/Cards/X gives
        // "Cards/X", and a root object gives just its own name.
        for (Transform p = tf.parent; p != null && p.parent != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// Sorts renderers in hierarchy order: root name, then sibling indexes.
    /// </summary>
    private static string Order(Transform tf)
    {
        string key = string.Empty;
        // The key is the root name followed by padded sibling indexes, so the second child of
        // Root's third child gives "Root/0002/0001/".
        for (; tf.parent != null; tf = tf.parent)
        {
            key = tf.GetSiblingIndex().ToString("D4") + "/" + key;
        }
        return tf.name + "/" + key;
    }
}
