// Test helper: starts the game as the host example does (Entry, the Content folder, MAIN) and drives its frames and input.
using System;
using System.IO;
using System.Linq;
using EntryEngine;
using EntryEngine.Serialize;
using EntryEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test makes one Host inside a using block: the constructor resets the save file and Console
/// output, and Dispose removes the stages it wrote. Tests share the working directory, the save
/// file, the static SHome.GameList and Console, so the assembly runs them one at a time.
/// </summary>
class Host : IDisposable
{
    public Entry Entry = new Entry();
    public StringWriter Log = new StringWriter();
    /// <summary>
    /// Pointer position and left button persist across Frames calls, so Drag can hold the button
    /// over several of them.
    /// </summary>
    VECTOR2 position;
    bool left;

    /// <summary>the save file holds these cleared levels, or is absent</summary>
    public Host(params int[] cleared)
    {
        // Stage paths such as Stages/150.bin and SHome._GameFile are relative, so they resolve
        // inside Content.
        Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "Content"));
        File.Delete(SHome._GameFile);
        if (cleared.Length > 0)
        {
            // Each given id is saved as cleared in 60 seconds; with no ids, no save file exists.
            SHome.GameList = cleared.Select(id => new OutGameLog { _ID = id, _Time = TimeSpan.FromSeconds(60) }).ToList();
            SHome.WriteGameLog();
        }
        __AUDIO.Mute = false;
        // Everything the game writes to Console lands in Log, where tests look for its messages.
        Console.SetOut(Log);
        Restart();
    }
    public void Restart()
    {
        Entry.ShowMainScene(new MAIN());
        Frames(10);
    }
    /// <summary>takes away the save file and the levels that the test wrote</summary>
    public void Dispose()
    {
        File.Delete(SHome._GameFile);
        // 1.bin is the one stage file left in place.
        foreach (var file in Directory.GetFiles("Stages").Where(f => Path.GetFileName(f) != "1.bin"))
            File.Delete(file);
    }
    public T Scene<T>() where T : UIScene
    {
        return Entry.GetScene<T>();
    }
    public S选关 LevelSelect { get { return Scene<S选关>(); } }
    public S开始游戏 Game { get { return Scene<S开始游戏>(); } }
    public S关卡 Card(int id)
    {
        // Throws unless exactly one card has this id.
        return LevelSelect.P容器.childs.OfType<S关卡>().Single(c => c._ID == id);
    }
    public bool Shows(UIScene scene)
    {
        return Scene<SHome>().S场景.childs.Contains(scene);
    }
    public static void WriteStage(int id, Level level)
    {
        File.WriteAllBytes(string.Format("Stages/{0}.bin", id), ByteWriter.Serialize(level));
    }
    public static Level ReadStage(int id)
    {
        return ByteReader.Deserialize<Level>(File.ReadAllBytes(string.Format("Stages/{0}.bin", id)));
    }
    public static Level OnlyMain()
    {
        return new Level { Blocks = { new Block { IsMain = true, Weight = 2, Y = 2 } } };
    }
    /// <summary>a 3-long block at column 2 holds the main block; a 2-long one on row 5 stops its way down</summary>
    public static Level Puzzle()
    {
        var level = OnlyMain();
        level.Blocks.Add(new Block { IsVerticle = true, Weight = 3, X = 2 });
        level.Blocks.Add(new Block { Weight = 2, X = 1, Y = 5 });
        return level;
    }
    /// <summary>the main block dragged out to the right</summary>
    public void Win()
    {
        Drag(Cell(0, 2), Cell(5, 2));
    }
    public S过关 Dialog { get { return Scene<S过关>(); } }
    /// <summary>
    /// The dialog counts as shown only while it is among the entry's scenes and in the
    /// SHOWSCENEFLASE state.
    /// </summary>
    public bool DialogShown { get { return Entry.scenes.Contains(Dialog) && Dialog.State == EState.SHOWSCENEFLASE; } }
    /// <summary>opens a level as a tap on its card does</summary>
    public S开始游戏 Open(int id)
    {
        var game = (S开始游戏)Scene<SHome>().Show(ShowUI.S开始游戏);
        game._ID = id;
        Frames(5);
        return game;
    }
    public static VECTOR2 Cell(float x, float y)
    {
        // Board cells are 137 pixels apart from an origin at (40, 430), and adding 68 aims at a
        // cell's middle: Cell(3, 0) is (519, 498) and Cell(0, 2) is (108, 772).
        return new VECTOR2(40 + 137 * x + 68, 430 + 137 * y + 68);
    }
    public static VECTOR2 Center(UIElement element)
    {
        var clip = element.ViewClip;
        return new VECTOR2(clip.X + clip.Width / 2, clip.Y + clip.Height / 2);
    }

    public void Frames(int count, bool ctrl = false, bool right = false, params PCKeys[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            Entry.INPUT.Pointer.Update(position, left, right);
            // Keys are down only on the first frame and up after it, so each call is one press.
            Entry.INPUT.Keyboard.Update(ctrl, i == 0 ? keys : new PCKeys[0]);
            // Each frame advances the game by 1/60 s, so 60 frames make one second of game time.
            Entry.Update(1 / 60f);
        }
    }
    /// <summary>
    /// One frame pressed at from, one frame held at to, then the button stays up for wait frames so
    /// moves and animations can finish.
    /// </summary>
    public void Drag(VECTOR2 from, VECTOR2 to, int wait = 20)
    {
        position = from;
        left = true;
        Frames(1);
        position = to;
        Frames(1);
        left = false;
        Frames(wait);
    }
    public void Click(VECTOR2 at)
    {
        Drag(at, at, 5);
    }
    public void Click(UIElement element)
    {
        Click(Center(element));
    }
    public void RightClick(VECTOR2 at)
    {
        position = at;
        // Right button down for one frame, then up for five.
        Frames(1, right: true);
        Frames(5);
    }
    public void Key(PCKeys key, bool ctrl = false)
    {
        Frames(5, ctrl, false, key);
    }
}
