// Stand-in for the Unity engine types the widget samples use that the rest of the engine stand-in does not have:
// UnityEngine.Random (the range the TMP vertex colour sample draws colours from), ISerializationCallbackReceiver
// (SuperCalendar's SerializableDateTime) and TMPro's TextWrappingModes (the TMP counter sample).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive); min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (random) return maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        }
    }

    /// <summary>Called before Unity writes an object's serialized fields and after it has read them back.</summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

namespace TMPro
{
    public enum TextWrappingModes { NoWrap = 0, Normal = 1, PreserveWhitespace = 2, PreserveWhitespaceNoWrap = 3 }
}
