// Does Unity's part for the game: loads the first scene, runs frames of 0.02 s and turns the
// commands read from standard input into the player's input and UI clicks (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    readonly TextWriter output;
    readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
    int loads;

    public Host(TextWriter output)
    {
        this.output = output;
        Scenes.Register();
        Engine.LoadScene(0);
        Report();
    }

    /// <summary>Any object of that name, an active one first.</summary>
    public static GameObject Find(string name) =>
        Engine.Objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Frame();
    }

    public void Do(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length + 1) : "";
        switch (words[0])
        {
            case "frames": Frames(int.Parse(words[1])); break;
            case "axis": Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); Frames(1); break;
            case "button": Input.PressButton(words[1]); Frames(1); break;
            case "type": Input.Type(rest); Frames(1); break;
            case "input": Enter(words[1], words.Length > 2 ? words[2] : ""); Frames(1); break;
            case "click": Click(words[1], words.Length > 2 ? words[2].Split(' ') : new string[0]); Frames(1); break;
            case "particle": Particle(float.Parse(words[1]), float.Parse(words[2])); Frames(1); break;
            case "show": Show(); break;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
        Report();
    }

    void Enter(string name, string text)
    {
        GameObject g = Find(name);
        if (g?.GetComponent<InputField>() is InputField field) field.text = text;
        else if (g?.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(text, CultureInfo.InvariantCulture);
        else output.WriteLine("no input field or slider named " + name);
    }

    /// <summary>A UI button: the public method of that name on one of the object's components (or the object itself, as SetActive).</summary>
    void Click(string name, string[] call)
    {
        GameObject g = Find(name);
        object[] targets = g == null ? new object[0] : g.GetComponents<MonoBehaviour>().Cast<object>().Append(g).ToArray();
        foreach (object target in targets)
        {
            MethodInfo m = target.GetType().GetMethod(call[0], BindingFlags.Instance | BindingFlags.Public);
            if (m == null || m.GetParameters().Length != call.Length - 1) continue;
            object[] args = m.GetParameters().Select((p, i) => Convert.ChangeType(call[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            Engine.Send(target, call[0], args);
            return;
        }
        output.WriteLine("nothing to click: " + name + " " + string.Join(" ", call));
    }

    /// <summary>The active "Meteor" particle system hits the collider at that point.</summary>
    void Particle(float x, float y)
    {
        GameObject meteor = GameObject.Find("Meteor");
        if (meteor == null) output.WriteLine("no meteor shower");
        else if (Physics.Raycast(new Vector3(x, y, -10), Vector3.forward, out RaycastHit hit, 20)) hit.transform.gameObject.SendMessage("OnParticleCollision", meteor);
    }

    static IEnumerable<Text> Texts() => UnityEngine.Object.FindObjectsOfType<Text>();

    static string Line(Text t) => t.name + ": " + t.text.Replace("\n", " / ");

    void Report()
    {
        if (Engine.sceneLoads != loads)
        {
            loads = Engine.sceneLoads;
            output.WriteLine("scene " + Engine.scene);
        }
        foreach (Text t in Texts())
        {
            if (shown.TryGetValue(t, out string was) && was == t.text) continue;
            shown[t] = t.text;
            output.WriteLine(Line(t));
        }
    }

    /// <summary>Every active Text, then the cells around the player: the first letter of each cell's material, '.' for none, '@' for the player.</summary>
    public void Show()
    {
        foreach (Text t in Texts()) output.WriteLine(Line(t));
        if (PlayerController.instance == null) return;
        Vector3 p = PlayerController.instance.transform.position;
        Dictionary<(int, int), char> cells = new Dictionary<(int, int), char>();
        foreach (Mineral m in UnityEngine.Object.FindObjectsOfType<Mineral>())
        {
            Vector3 c = m.transform.position;
            cells[((int)Math.Floor(c.x + 10), (int)Math.Floor(-c.y))] = m.GetComponent<MeshRenderer>().sharedMaterial?.name[0] ?? '?';
        }
        (int px, int py) = ((int)Math.Floor(p.x + 10), (int)Math.Floor(-p.y));
        output.WriteLine("Player at " + p);
        for (int y = Math.Max(-2, py - 4); y <= py + 5; y++)
        {
            char[] row = Enumerable.Range(0, 20).Select(x => (x, y) == (px, py) ? '@' : cells.TryGetValue((x, y), out char k) ? k : '.').ToArray();
            output.WriteLine($"{y,4} {new string(row)}");
        }
    }
}
