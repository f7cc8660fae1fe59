// Stand-in for EntryEngine: its value types and math helpers, written from their callers in src/.
using System;
using System.Collections.Generic;

namespace EntryEngine
{
    public struct VECTOR2
    {
        public float X;
        public float Y;
        public VECTOR2(float x, float y)
        {
            X = x;
            Y = y;
        }
        public static VECTOR2 operator +(VECTOR2 a, VECTOR2 b) { return new VECTOR2(a.X + b.X, a.Y + b.Y); }
        public static VECTOR2 operator -(VECTOR2 a, VECTOR2 b) { return new VECTOR2(a.X - b.X, a.Y - b.Y); }
        public static VECTOR2 operator *(VECTOR2 a, float b) { return new VECTOR2(a.X * b, a.Y * b); }
    }
    public struct RECT
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;
        public RECT(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
        public static RECT operator +(RECT rect, VECTOR2 offset)
        {
            return new RECT(rect.X + offset.X, rect.Y + offset.Y, rect.Width, rect.Height);
        }
        public bool Contains(VECTOR2 point)
        {
            return point.X >= X && point.X < X + Width && point.Y >= Y && point.Y < Y + Height;
        }
        /// <summary>true only where the two areas overlap: areas side by side do not</summary>
        public bool Intersects(RECT other)
        {
            return X < other.X + other.Width && other.X < X + Width && Y < other.Y + other.Height && other.Y < Y + Height;
        }
        public static void Intersect(ref RECT a, ref RECT b, out RECT result)
        {
            float x = Math.Max(a.X, b.X), y = Math.Max(a.Y, b.Y);
            float right = Math.Min(a.X + a.Width, b.X + b.Width), bottom = Math.Min(a.Y + a.Height, b.Y + b.Height);
            result = new RECT(x, y, Math.Max(0, right - x), Math.Max(0, bottom - y));
        }
    }
    public struct COLOR
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;
    }
    public static class _MATH
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }
    public static class _RANDOM
    {
        static Random random = new Random();
        public static int Next(int min, int max)
        {
            return random.Next(min, max);
        }
    }
    public static class Utility
    {
        public static T RandomItem<T>(IList<T> items)
        {
            return items[_RANDOM.Next(0, items.Count)];
        }
    }
}
