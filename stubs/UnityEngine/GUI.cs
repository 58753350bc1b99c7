// Stand-in for UnityEngine.GUI and GUILayout (immediate-mode GUI): the GUI code runs, nothing is drawn or clicked.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color contentColor { get; set; } = Color.white;

        public static void DragWindow(Rect position) { }
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUILayout
    {
        // The window's contents run as when Unity lays it out; nobody drags it, so it keeps its rect.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] options) { }

        // Nobody clicks: a button is never pressed and a toggle keeps its value.
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }
}
