// Stand-in for the Unity engine: UnityEngine.Assertions.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message) : base(message)
        {
        }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                throw new AssertionException("Assertion failed. Value was False" + (message == null ? string.Empty : ": " + message));
            }
        }
    }
}
