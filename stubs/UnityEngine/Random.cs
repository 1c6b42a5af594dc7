// Stand-in for the Unity engine (UnityEngine.Random): Unity's ranges, int max exclusive, float max inclusive.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random(1);

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        public static float value { get { return (float)s_Random.NextDouble(); } }
    }
}
