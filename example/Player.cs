// The start: the player's hands and eyes. It reads typed commands, presses buttons by calling the
// public handler of the named component as a button wired in a scene or prefab would, and shows the
// screen as the text of every active Text component and every active Button (the stand-in for a renderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
    /// <summary>Game time that one frame advances.</summary>
    public const float FrameTime = 0.1f;

    /// <summary>Frames run after each command, so the game answers it.</summary>
    public const int SettleFrames = 5;

    public const string Help =
        "press <Component>[#n].<Method> [arg]   call a button handler or an animation event (#n: the n-th of a list, from 1)\n" +
        "set <Component>[#n].<field> <value>    set a toggle (on/off) or an input field\n" +
        "back                                   the back key\n" +
        "wait <seconds>                         let game time pass\n" +
        "show                                   the text on the screen\n" +
        "quit";

    readonly TextWriter _out;

    public Player(TextWriter output)
    {
        _out = output;
    }

    /// <summary>Loads the first scene and lets the game boot.</summary>
    public void Start()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
        Wait(2f);
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / FrameTime); i++)
        {
            if (PlayerLoop.QuitRequested)
                return;
            PlayerLoop.Frame(FrameTime);
        }
    }

    /// <summary>Runs one typed command; false once the game has quit.</summary>
    public bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return !PlayerLoop.QuitRequested;

        try
        {
            switch (words[0])
            {
            case "press":
                Press(words[1], words.Length > 2 ? words[2] : null);
                break;
            case "set":
                Set(words[1], words[2]);
                break;
            case "back":
                PlayerLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return !PlayerLoop.QuitRequested;
            case "show":
                _out.Write(Screen());
                return true;
            case "quit":
                Application.Quit();
                return false;
            default:
                _out.WriteLine(Help);
                return true;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            _out.WriteLine("? " + e.Message);
            return true;
        }

        for (int i = 0; i < SettleFrames; i++)
            PlayerLoop.Frame(FrameTime);
        return !PlayerLoop.QuitRequested;
    }

    void Press(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0)
            throw new ArgumentException("expected <Component>.<Method>");
        Component component = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        // A private method is an animation event, which the animation calls when it reaches it.
        MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (method == null)
            throw new ArgumentException(component.GetType().Name + " has no handler " + name);

        ParameterInfo[] parameters = method.GetParameters();
        object[] args = new object[parameters.Length];
        GameObject field = null;
        if (parameters.Length == 1)
        {
            Type type = parameters[0].ParameterType;
            if (type == typeof(Text))
            {
                // A UI event that hands over the text typed into a field.
                field = new GameObject("Field");
                Text text = field.AddComponent<Text>();
                text.text = arg ?? string.Empty;
                args[0] = text;
            }
            else if (type == typeof(int))
            {
                args[0] = int.Parse(arg);
            }
            else if (type == typeof(string))
            {
                args[0] = arg ?? string.Empty;
            }
            else
            {
                // An event argument gets a fresh event.
                args[0] = Activator.CreateInstance(type);
            }
        }
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, an exception in a handler is logged and the game goes on.
            _out.WriteLine(e.InnerException);
        }
        if (field != null)
            UnityEngine.Object.Destroy(field);
    }

    void Set(string target, string value)
    {
        int dot = target.LastIndexOf('.');
        Component component = Find(target.Substring(0, dot));
        FieldInfo field = component.GetType().GetField(target.Substring(dot + 1));
        object control = field == null ? null : field.GetValue(component);
        if (control is Toggle)
            ((Toggle)control).isOn = value == "on" || value == "true";
        else if (control is InputField)
            ((InputField)control).text = value;
        else
            throw new ArgumentException(target + " is neither a toggle nor an input field");
    }

    /// <summary>The active component of that type name; "Name#n" takes the n-th, in screen order.</summary>
    public static Component Find(string name)
    {
        int n = 1;
        int hash = name.IndexOf('#');
        if (hash >= 0)
        {
            n = int.Parse(name.Substring(hash + 1));
            name = name.Substring(0, hash);
        }
        foreach (Component component in Active(name))
        {
            if (--n == 0)
                return component;
        }
        throw new ArgumentException("no " + name + " on the screen");
    }

    static IEnumerable<Component> Active(string typeName)
    {
        foreach (GameObject root in PlayerLoop.Roots)
        {
            foreach (Component component in Walk(root, typeName))
                yield return component;
        }
    }

    static IEnumerable<Component> Walk(GameObject obj, string typeName)
    {
        if (obj == null || obj.activeSelf == false)
            yield break;
        foreach (Component component in obj.GetComponents<Component>())
        {
            if (component.GetType().Name == typeName)
                yield return component;
        }
        foreach (Transform child in obj.transform)
        {
            foreach (Component component in Walk(child.gameObject, typeName))
                yield return component;
        }
    }

    /// <summary>The text of every active Text component and every active Button, under the root object it belongs to.</summary>
    public static string Screen()
    {
        StringWriter screen = new StringWriter();
        foreach (GameObject root in PlayerLoop.Roots)
        {
            List<string> lines = new List<string>();
            if (root.activeSelf)
            {
                foreach (Transform child in root.transform)
                    Texts(child.gameObject, "", lines);
            }
            if (lines.Count > 0)
            {
                screen.WriteLine("[" + root.name + "]");
                foreach (string line in lines)
                    screen.WriteLine(line);
            }
        }
        return screen.ToString();
    }

    /// <summary>
    /// Each text and button with where it stands, e.g. "_jobScroll/ScrollItem_Common(Clone)/_nameText"; a button
    /// not interactable is marked "(disabled)".
    /// </summary>
    static void Texts(GameObject obj, string path, List<string> lines)
    {
        if (obj.activeSelf == false)
            return;
        Text text = obj.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            lines.Add("  " + path + obj.name + ": " + text.text.Replace("\n", " / "));
        Button button = obj.GetComponent<Button>();
        if (button != null)
            lines.Add("  " + path + obj.name + ": [button]" + (button.interactable ? "" : " (disabled)"));
        foreach (Transform child in obj.transform)
            Texts(child.gameObject, path + obj.name + "/", lines);
    }
}
