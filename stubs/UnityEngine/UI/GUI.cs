// Stand-in for UnityEngine.GUI (immediate mode): records what is drawn each frame for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
    }

    /// <summary>The GUI event being handled; the stand-in calls OnGUI once a frame, as its Repaint.</summary>
    public class Event
    {
        public EventType type { get; set; }
        public Event(EventType type) { this.type = type; }
        public static Event current { get; internal set; } = new Event(EventType.Repaint);
    }

    public class GUISkin : Object { }

    public static class GUI
    {
        internal static readonly List<Host.GuiEntry> drawn = new List<Host.GuiEntry>();

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static GUISkin skin { get; set; }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
        /// <summary>On Repaint, records the texture at its rect (a null texture only warns, as in Unity).</summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            if (Event.current == null || Event.current.type != EventType.Repaint) return;
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            drawn.Add(new Host.GuiEntry { Kind = "Texture", Rect = position, Texture = image.name });
        }

        // Each frame starts with nothing drawn and GUI's state as Unity sets it before OnGUI.
        internal static void BeginFrame()
        {
            drawn.Clear();
            color = Color.white;
            depth = 0;
            Event.current = new Event(EventType.Repaint);
        }

        internal static void HostReset()
        {
            BeginFrame();
            skin = null;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>One thing GUI drew during a frame.</summary>
        public class GuiEntry
        {
            public string Kind;
            public Rect Rect;
            public string Text;
            public string Texture;
            public override string ToString() { return Kind + " " + Rect + " " + (Text ?? Texture); }
        }

        /// <summary>What GUI drew in the current frame's OnGUI calls (cleared as each frame's GUI begins).</summary>
        public static IReadOnlyList<Host.GuiEntry> GuiDrawn { get { return GUI.drawn; } }
    }
}
