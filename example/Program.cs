using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays "Level1" from commands on standard input, one a line: a frame count, the keys held during
/// those frames, and optionally "mouse X Y", the world point the mouse points at. "#" starts a comment.
/// After each line it prints the state of the game.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Level.Start();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var keys = new List<KeyCode>();
            for (int i = 1; i < words.Length; i++)
            {
                if (words[i] == "mouse")
                {
                    var world = new Vector3(Number(words[i + 1]), Number(words[i + 2]));
                    var view = Camera.main ? Camera.main.WorldToViewportPoint(world) : Vector3.zero;
                    Host.Mouse(new Vector3(view.x * Screen.width, view.y * Screen.height));
                    i += 2;
                }
                else keys.Add(Enum.Parse<KeyCode>(words[i]));
            }
            Host.Hold(keys.ToArray());
            Level.Run(int.Parse(words[0]));
            Print();
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Print()
    {
        var data = Level.player;
        var flags = new (bool set, string name)[]
        {
            (data.grounded, "grounded"), (data.jumping, "jumping"), (data.swinging, "swinging"), (data.grappling, "grappling"),
            (data.sliding, "sliding"), (data.saved, "saved"), (data.invulnerable, "invulnerable"), (data.god, "god")
        };
        var p = GameObject.FindWithTag("Player");
        var where = p ? $"pos {p.transform.position} vel {p.GetComponent<Rigidbody2D>().velocity} state {p.GetComponent<Animator>().State(0)}" : "no player";
        Console.WriteLine($"frame {Host.frameCount} {SceneManager.GetActiveScene().name}: {where} health {data.health} score {data.score}"
            + $" [{string.Join(" ", flags.Where(f => f.set).Select(f => f.name))}] heard [{string.Join(" ", AudioSource.heard)}]");
        AudioSource.heard.Clear();
    }
}
