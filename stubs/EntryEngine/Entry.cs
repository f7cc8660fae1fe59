// Stand-in for EntryEngine: the engine's entry (scenes, frames, platform, time, log, files and content),
// written from its callers in src/ and the host example; no build or source of EntryEngine is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EntryEngine.UI;

namespace EntryEngine
{
    public enum EPlatform
    {
        Win,
    }
    public interface IPlatform
    {
        EPlatform Platform { get; }
    }
    public enum EState
    {
        NormalEnd,
        InitializingLoading,
        SHOWSCENEFLASE,
        DEACTIVE,
    }
    public enum EContent
    {
        Concurrent,
    }
    public class GameTime
    {
        /// <summary>the current frame's time</summary>
        public static GameTime Time = new GameTime();
        public float ElapsedSecond;
    }
    public class Entry : IPlatform
    {
        public static Entry Instance { get; private set; }
        public static ContentManager _ContentManager;

        /// <summary>top-level scenes, back to front</summary>
        internal List<UIScene> scenes = new List<UIScene>();
        Dictionary<Type, UIScene> created = new Dictionary<Type, UIScene>();

        public GRAPHICS GRAPHICS = new GRAPHICS();
        public INPUT INPUT = new INPUT();
        public GameTime GameTime = new GameTime();
        public IPlatform IPlatform { get { return this; } }
        EPlatform IPlatform.Platform { get { return EPlatform.Win; } }

        public Entry()
        {
            Instance = this;
            GameTime.Time = GameTime;
        }
        public ContentManager NewContentManager()
        {
            return new ContentManager();
        }
        public T GetSceneOrCreate<T>() where T : UIScene, new()
        {
            UIScene scene;
            if (!created.TryGetValue(typeof(T), out scene))
                created[typeof(T)] = scene = new T();
            return (T)scene;
        }
        public T GetScene<T>() where T : UIScene
        {
            UIScene scene;
            created.TryGetValue(typeof(T), out scene);
            return (T)scene;
        }
        public void ShowMainScene(UIScene scene)
        {
            scenes.Clear();
            ShowDialogScene(scene, scene.State);
        }
        public T ShowDialogScene<T>(EState state) where T : UIScene, new()
        {
            return ShowDialogScene(GetSceneOrCreate<T>(), state);
        }
        /// <summary>a scene with no parent is shown on top; its loading runs on the frames that follow</summary>
        public T ShowDialogScene<T>(T scene, EState state) where T : UIScene
        {
            scene.State = state;
            if (scene.Parent == null)
            {
                scenes.Remove(scene);
                scenes.Add(scene);
            }
            scene.StartLoading();
            return scene;
        }
        /// <summary>one frame: events front to back (a SHOWSCENEFLASE scene stops them), updates, then draws back to front</summary>
        public void Update(float elapsedSecond)
        {
            GameTime.ElapsedSecond = elapsedSecond;
            foreach (var scene in scenes.ToArray().Reverse())
            {
                scene.Event(this);
                if (scene.State == EState.SHOWSCENEFLASE)
                    break;
            }
            foreach (var scene in scenes.ToArray())
                scene.Update(this);
            GRAPHICS.Drawn.Clear();
            foreach (var scene in scenes.ToArray())
                scene.Draw(GRAPHICS, this);
        }
    }
    public static class _LOG
    {
        public static void Debug(string format, params object[] args)
        {
            Console.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }
    }
    /// <summary>something to yield that is already done: all content is read at once</summary>
    public class AsyncData<T> : ICoroutine
    {
        public T Data;
        public bool IsEnd { get { return true; } }
    }
    /// <summary>files relative to the current directory</summary>
    public static class _IO
    {
        public static AsyncData<byte[]> ReadAsync(string file)
        {
            return new AsyncData<byte[]> { Data = ReadByte(file) };
        }
        public static byte[] ReadByte(string file)
        {
            return File.ReadAllBytes(file);
        }
        public static void WriteByte(string file, byte[] data)
        {
            File.WriteAllBytes(file, data);
        }
        public static string ReadPreambleText(byte[] data)
        {
            var preamble = Encoding.UTF8.GetPreamble();
            var skip = data.Take(preamble.Length).SequenceEqual(preamble) ? preamble.Length : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }
    }
    public class PipelinePiece
    {
        static PipelinePiece pipeline = new PipelinePiece();
        public string Metadata { get; private set; }
        public static PipelinePiece GetDefaultPipeline()
        {
            return pipeline;
        }
        public void LoadMetadata(string metadata)
        {
            Metadata = metadata;
        }
    }
    /// <summary>reads content from the current directory, cached by file name: a TEXTURE's size from its PNG header, a FONT from its .tfont file</summary>
    public class ContentManager
    {
        static Dictionary<string, object> cache = new Dictionary<string, object>();
        public ICoroutine WaitAsyncLoadHandle { get { return new AsyncData<object>(); } }

        public AsyncData<T> LoadAsync<T>(string file, Action<T> callback) where T : class
        {
            object content;
            if (!cache.TryGetValue(file, out content))
            {
                var bytes = File.ReadAllBytes(file);
                if (typeof(T) == typeof(FONT))
                    content = new FONT(file);
                else
                    content = new TEXTURE(file, BigEndian(bytes, 16), BigEndian(bytes, 20));
                cache[file] = content;
            }
            callback((T)content);
            return new AsyncData<T> { Data = (T)content };
        }
        static int BigEndian(byte[] bytes, int index)
        {
            return bytes[index] << 24 | bytes[index + 1] << 16 | bytes[index + 2] << 8 | bytes[index + 3];
        }
    }
}
