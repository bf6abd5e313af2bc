/*
 * Keeps a debug API whose methods all have empty bodies, so every call, even Assert with a false
 * condition, returns without effect.
 */
using System;
using Sony.Vegas;

namespace Sony.Vegas.Slideshow {
    internal class SlideshowDebug {
        private const string DEBUG_METHOD_TEXT = "{0} : {1}";
		internal static void Print( string message ) {}

        internal static void Print(string methodName, params object[] args) {}
		
		internal static void Assert(bool condition, String message) {}

		internal static void PrintPlugInNode(PlugInNode n) {}
		internal static void PrintPlugInNode(PlugInNode n, int depth) {}
    }
}
