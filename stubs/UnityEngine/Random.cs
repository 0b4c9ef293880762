// Stands in for Unity's engine type Random: seeded, and reseeded on each engine reset so runs repeat.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        static Random() { Engine.Resetting += () => rng = new System.Random(0); }
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
    }
}
