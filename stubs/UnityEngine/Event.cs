// Stand-in for Unity's immediate-mode GUI events: the host sets Event.current.
namespace UnityEngine
{
    public enum EventType { KeyDown, KeyUp }

    public enum KeyCode
    {
        None, A, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Ampersand, Asterisk, At, B, BackQuote, Backslash, Backspace, C, Caret, Clear, Colon, Comma,
        D, Dollar, DoubleQuote, E, Equals, Escape, Exclaim, F, G, Greater, H, Hash, I, J, K,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadDivide, KeypadEnter, KeypadEquals, KeypadMinus, KeypadMultiply, KeypadPeriod,
        KeypadPlus, L, LeftBracket, LeftParen, Less, M, Minus, N, O, P, Pause, Period, Plus, Q,
        Question, Quote, R, Return, RightBracket, RightParen, S, Semicolon, Slash, Space, T, Tab, U,
        Underscore, V, W, X, Y, Z
    }

    public class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public bool shift { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        /// <summary>
        /// Use does nothing in this stub, unlike Unity, where it marks the event as used and
        /// changes its type to EventType.Used.
        /// </summary>
        public void Use() { }
    }

    public static class GUIUtility
    {
        public static int keyboardControl { get; set; }
    }
}
