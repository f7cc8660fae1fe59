// Host example: does the platform's part for the game, as a desktop would. It creates Entry, makes the copied
// Content folder the current directory, shows MAIN, and runs frames of 1/60 s with input typed on standard input:
//   down X Y | move X Y | up          left button
//   click X Y | rclick X Y            press and release, left or right button
//   key K | ctrl K                    a key (A, S), alone or with Ctrl held
//   wait SECONDS | screen             let frames run; print what the last frame drew
using System;
using System.IO;
using EntryEngine;

class Program
{
    static Entry entry = new Entry();
    static VECTOR2 position;
    static bool left, right;

    static void Frame(bool ctrl = false, params PCKeys[] keys)
    {
        entry.INPUT.Pointer.Update(position, left, right);
        entry.INPUT.Keyboard.Update(ctrl, keys);
        entry.Update(1 / 60f);
    }
    static void Main()
    {
        Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "Content"));
        entry.ShowMainScene(new MAIN());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words.Length == 3)
                position = new VECTOR2(float.Parse(words[1]), float.Parse(words[2]));
            switch (words[0])
            {
                case "down": left = true; Frame(); break;
                case "move": Frame(); break;
                case "up": left = false; Frame(); break;
                case "click": left = true; Frame(); left = false; Frame(); break;
                case "rclick": right = true; Frame(); right = false; Frame(); break;
                case "key": Frame(false, Enum.Parse<PCKeys>(words[1])); Frame(); break;
                case "ctrl": Frame(true, Enum.Parse<PCKeys>(words[1])); Frame(); break;
                case "wait":
                    for (var i = (int)(float.Parse(words[1]) * 60); i >= 0; i--)
                        Frame();
                    break;
                case "screen":
                    Console.WriteLine(string.Join(Environment.NewLine, entry.GRAPHICS.Drawn));
                    break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
    }
}
