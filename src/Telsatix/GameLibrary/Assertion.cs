/*
 * Contract offers checks that throw AssertionException on failure, so a failed check stops the
 * caller; the logging code's disabledLevel setter uses AssertGreaterEqual. Generic checks compare
 * through IEquatable<T> or IComparable<T>. Null checks are split between plain reference types and
 * UnityEngine.Object, whose null-ness Unity defines differently.
 */
using System;
using System.Diagnostics;

namespace Telsatix.GameLibrary
{
    public static class Contract
    {
        public static void Assert(bool condition)
        {
            if (!condition) {
                throw new AssertionException();
            }
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition) {
                throw new AssertionException(message);
            }
        }

        /// <summary>
        /// message is invoked only when the check fails, so building the text costs nothing on
        /// success.
        /// </summary>
        public static void Assert(bool condition, Lazy<string> message)
        {
            if (!condition) {
                throw new AssertionException(message());
            }
        }

        public static void AssertEqual<T>(T a, T b)
        {
            // IEquatable<T>.Equals is used when a implements it, and object.Equals otherwise.
            var mismatched = false;
            var equat = a as IEquatable<T>;
            if (equat != null) {
                mismatched = !equat.Equals(b);
            }
            else {
                mismatched = !a.Equals(b);
            }
            if (mismatched) {
                throw new AssertionException(string.Format("AssertEqual failed: {0} != {1}.", a, b));
            }
        }

        public static void AssertNotEqual<T>(T a, T b)
        {
            var matched = false;
            var equat = a as IEquatable<T>;
            if (equat != null) {
                matched = equat.Equals(b);
            }
            else {
                matched = a.Equals(b);
            }
            if (matched) {
                throw new AssertionException(string.Format("AssertNotEqual failed: {0} == {1}.", a, b));
            }
        }

        public static void AssertGreater<T>(T a, T b) where T : IComparable<T>
        {
            // Strict: AssertGreater(3, 3) throws because CompareTo returns 0, while
            // AssertGreaterEqual(3, 3) passes.
            if (a.CompareTo(b) <= 0) {
                throw new AssertionException(string.Format("AssertGreater failed: {0} <= {1}.", a, b));
            }
        }

        public static void AssertGreaterEqual<T>(T a, T b) where T : IComparable<T>
        {
            if (a.CompareTo(b) < 0) {
                throw new AssertionException(string.Format("AssertGreaterEqual failed: {0} < {1}.", a, b));
            }
        }

        public static void AssertLess<T>(T a, T b) where T : IComparable<T>
        {
            if (a.CompareTo(b) >= 0) {
                throw new AssertionException(string.Format("AssertLess failed: {0} >= {1}.", a, b));
            }
        }

        public static void AssertLessEqual<T>(T a, T b) where T : IComparable<T>
        {
            if (a.CompareTo(b) > 0) {
                throw new AssertionException(string.Format("AssertLessEqual failed: {0} > {1}.", a, b));
            }
        }

        public static void AssertNull<T>(T obj) where T : class

        {
            // For a generic T, obj != null is a reference comparison, so a destroyed Unity object
            // would count as not null; such types go to the Unity variants.
            Assert(!typeof(T).IsSubclassOf(typeof(UnityEngine.Object)), "Use UnityAssertNull instead.");
            if (obj != null) {
                throw new AssertionException(string.Format("AssertIsNull failed: {0} is not null.", obj.GetType()));
            }
        }

        public static void AssertNotNull<T>(T obj) where T : class
        {
            Assert(!typeof(T).IsSubclassOf(typeof(UnityEngine.Object)), "Use UnityAssertNotNull instead.");
            if (obj == null) {
                throw new AssertionException("AssertIsNotNull failed: obj is null.");
            }
        }

        public static void UnityAssertNull<T>(T obj) where T : UnityEngine.Object
        {
            // A Unity object's bool conversion is false for both null and destroyed objects.
            if (obj) {
                throw new AssertionException(string.Format("UnityAssertNull failed: {0} is not null.", obj.GetType()));
            }
        }

        public static void UnityAssertNotNull<T>(T obj) where T : UnityEngine.Object
        {
            if (!obj) {
                throw new AssertionException("UnityAssertNotNull failed: obj is null.");
            }
        }

        /// <summary>
        /// Calls to these overloads, including their argument expressions, are kept only where
        /// UNITY_EDITOR is defined.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void EditorAssert(bool condition)
        {
        }

        [Conditional("UNITY_EDITOR")]
        public static void EditorAssert(bool condition, string message)
        {
        }

        [Conditional("UNITY_EDITOR")]
        public static void EditorAssert(bool condition, Lazy<string> message)
        {
        }
        
        /// <summary>
        /// Throws the standard ArgumentNullException carrying paramName instead of
        /// AssertionException, so callers can catch it as an argument error.
        /// </summary>
        public static void AssertArgumentNotNull<T>(T value, string paramName) where T : class
        {
            if (value == null) {
                throw new ArgumentNullException(paramName, string.Format("Argument `{0}' cannot be null.", paramName));
            }
        }
    }

    public class AssertionException : Exception
    {
        /// <summary>
        /// Assert(bool) failures report the fixed text "Assertion failed."
        /// </summary>
        public AssertionException()
            : base("Assertion failed.")
        {
        }

        public AssertionException(string message)
            : base(message)
        {
        }
    }
}
