using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The start's typed commands: tap NAME, key NAME, wait SECONDS; and the print of the scene.</summary>
public static class Commands
{
    const string Usage = "commands: tap NAME, key NAME, wait SECONDS";

    /// <summary>Registers the scenes and loads the launch scene; its scripts start in a first frame.</summary>
    public static void Start()
    {
        Scenes.Register();
        Engine.Load(0);
        Engine.Frame();
    }

    public static void Run(string line)
    {
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            Console.WriteLine(Usage);
            return;
        }
        int loads = Engine.SceneLoads;
        switch (parts[0])
        {
            case "tap":
                var button = Engine.Objects.Where(o => o.name == parts[1] && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null || !button.interactable)
                {
                    Console.WriteLine("no button to tap: " + parts[1]);
                    return;
                }
                try { button.onClick.Invoke(); }
                catch (Exception e) { Debug.Log(e); }
                Engine.Frame();
                break;
            case "key":
                if (!Enum.TryParse(parts[1], true, out KeyCode key))
                {
                    Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames<KeyCode>()));
                    return;
                }
                Engine.Press(key);
                break;
            case "wait":
                Engine.Run(float.Parse(parts[1]));
                break;
            default:
                Console.WriteLine(Usage);
                return;
        }
        // A scene loaded at the end of the frame gets one frame more, so its scripts have started.
        if (Engine.SceneLoads != loads)
            Engine.Frame();
    }

    /// <summary>The scene's index, then each active Text and each active Button.</summary>
    public static string Print()
    {
        var print = new StringBuilder("scene " + Engine.ActiveScene + "\n");
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>();
            if (text != null && text.enabled)
                print.Append($"  Text {o.name}: \"{text.text}\" {text.color}\n");
            var button = o.GetComponent<Button>();
            var image = o.GetComponent<Image>();
            if (button != null)
                print.Append($"  Button {o.name}: {(image?.sprite == null ? "no sprite" : image.sprite.name)} {image?.color} {(button.interactable ? "interactable" : "not interactable")}\n");
        }
        return print.ToString();
    }
}
