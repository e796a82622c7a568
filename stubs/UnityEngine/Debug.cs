// A plain stand-in for the Unity engine's console, gizmos and inspector attributes, written for this mod; not Unity's code.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Ignores context, which Unity uses to highlight the object.
        /// </summary>
        public static void LogError(object message, Object context = null)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Editor drawing is the renderer's: nothing is drawn.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
