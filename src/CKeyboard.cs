/*
 * Builds a text buffer from Unity GUI KeyDown events, turning each key into a character, with
 * shift choosing the upper symbol or capital letter. Update must run while Unity is handling GUI
 * events, where Event.current is set. It edits the buffer only when no IMGUI control holds
 * keyboard focus; otherwise Return releases that focus so later keys reach the buffer. Appends go
 * through the strInput setter, which refuses growth once the buffer reaches nMaxLength, so callers
 * must set nMaxLength before typing can add anything. A list of characters treated as out of
 * format is built at construction and exposed through m_WrongChars.
 */
using UnityEngine;
using System.Collections.Generic;

public class CKeyboard
{
    /// <summary>
    /// Zero by default, and the strInput setter compares against it, so nothing can be appended
    /// until a caller raises it.
    /// </summary>
    int m_nMaxLength = 0;
    /// <summary>
    /// Starts empty rather than null, so Length and Remove are safe to call before any input.
    /// </summary>
    string m_strInput = string.Empty;
    List<char> m_listWrong = new List<char>(); //형식에 맞지 않는 문자

    /// <summary>
    /// Fills the wrong-character list at construction, so m_WrongChars is populated before any
    /// caller reads it.
    /// </summary>
    public CKeyboard()
    {
        MakeSpecialString();
    }

    void Start()
    {
    }

    /// <summary>
    /// Reads Event.current directly; Unity sets it only during GUI event processing, so calling
    /// this from a regular frame update would find no event.
    /// </summary>
    public void Update()
    {
        EventType eType = Event.current.type;
        // Only key presses change the buffer; key releases and layout or repaint events return
        // here with no effect.
        if (eType != EventType.KeyDown)
        {
            return;
        }

        // keyboardControl 0 means no IMGUI text field has focus, so keys go into this buffer
        // instead of being typed into a focused field.
        if (GUIUtility.keyboardControl == 0 && Event.current.isKey)
        {
            switch (Event.current.keyCode)
            {
                // Backspace writes m_strInput directly rather than through strInput, so deleting
                // works even when the buffer is full.
                case KeyCode.Backspace:
                    {
                        // The length check keeps Remove from being called with index -1 on an
                        // empty buffer; Remove drops one UTF-16 char from the end.
                        if (m_strInput.Length > 0)
                            m_strInput = m_strInput.Remove(m_strInput.Length - 1, 1); //블로포트 디버그폰트에서 '1바이트'만 지워진다(명확한 이유확인 못함).
                    }
                    break;
                // Tab, Clear, Return, Pause and Escape change nothing in the buffer; their cases
                // only end the switch.
                case KeyCode.Tab:
                    {
                    }
                    break;
                case KeyCode.Clear:
                    {
                    }
                    break;
                case KeyCode.Return:
                    {
                    }
                    break;
                case KeyCode.Pause:
                    {
                    }
                    break;
                case KeyCode.Escape:
                    {
                    }
                    break;
                // Space adds nothing, so a space character cannot be typed into this buffer.
                case KeyCode.Space:
                    {
                    }
                    break;
                // A shifted symbol such as '!' is added by its base key with shift held (Alpha1
                // below), so this and the other symbol KeyCodes with empty cases add nothing.
                case KeyCode.Exclaim:
                    {
                    }
                    break;
                case KeyCode.DoubleQuote:
                    {
                    }
                    break;
                case KeyCode.Hash:
                    {
                    }
                    break;
                case KeyCode.Dollar:
                    {
                    }
                    break;
                case KeyCode.Ampersand:
                    {
                    }
                    break;
                // Shift picks the upper symbol printed on the same key, following the US layout:
                // the double quote with shift, the apostrophe without.
                case KeyCode.Quote:
                    {
                        if (Event.current.shift)
                        {
                            // Each append builds a new string and hands it to the strInput setter,
                            // which keeps the old buffer if it is already at nMaxLength.
                            strInput += "\"";
                        }
                        else
                        {
                            strInput += "'";
                        }
                    }
                    break;
                case KeyCode.LeftParen:
                    {
                    }
                    break;
                case KeyCode.RightParen:
                    {
                    }
                    break;
                case KeyCode.Asterisk:
                    {
                    }
                    break;
                case KeyCode.Plus:
                    {
                    }
                    break;
                // Comma, Minus, Period and Slash all follow the same pattern: shifted gives '<',
                // '_', '>' and '?', plain gives the printed character.
                case KeyCode.Comma:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "<";
                        }
                        else
                        {
                            strInput += ",";
                        }
                    }
                    break;
                case KeyCode.Minus:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "_";
                        }
                        else
                        {
                            strInput += "-";
                        }
                    }
                    break;
                case KeyCode.Period:
                    {
                        if (Event.current.shift)
                        {
                            strInput += ">";
                        }
                        else
                        {
                            strInput += ".";
                        }
                    }
                    break;
                // With shift this adds '?', which is also on the wrong-character list, so callers
                // checking against m_WrongChars will flag it.
                case KeyCode.Slash:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "?";
                        }
                        else
                        {
                            strInput += "/";
                        }
                    }
                    break;
                // The digit row maps shift to the symbols of a US layout, from ')' on 0 through
                // '(' on 9, in the cases that follow.
                case KeyCode.Alpha0:
                    {
                        if (Event.current.shift)
                        {
                            strInput += ")";
                        }
                        else
                        {
                            strInput += "0";
                        }
                    }
                    break;
                // With shift this yields '!', the same character the empty Exclaim case above does
                // not add.
                case KeyCode.Alpha1:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "!";
                        }
                        else
                        {
                            strInput += "1";
                        }
                    }
                    break;
                case KeyCode.Alpha2:
                    {
                        if (Event.current.shift)
                        {
                            // '@' produced here appears in the wrong-character list, together with
                            // its full-width form added later in MakeSpecialString.
                            strInput += "@";
                        }
                        else
                        {
                            strInput += "2";
                        }
                    }
                    break;
                case KeyCode.Alpha3:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "#";
                        }
                        else
                        {
                            strInput += "3";
                        }
                    }
                    break;
                case KeyCode.Alpha4:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "$";
                        }
                        else
                        {
                            strInput += "4";
                        }
                    }
                    break;
                case KeyCode.Alpha5:
                    {
                        if (Event.current.shift)
                        {
                            // '%' is the last ASCII symbol added to the wrong-character list, so a
                            // caller checking m_WrongChars will reject it as well.
                            strInput += "%";
                        }
                        else
                        {
                            strInput += "5";
                        }
                    }
                    break;
                case KeyCode.Alpha6:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "^";
                        }
                        else
                        {
                            strInput += "6";
                        }
                    }
                    break;
                case KeyCode.Alpha7:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "&";
                        }
                        else
                        {
                            strInput += "7";
                        }
                    }
                    break;
                case KeyCode.Alpha8:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "*";
                        }
                        else
                        {
                            strInput += "8";
                        }
                    }
                    break;
                case KeyCode.Alpha9:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "(";
                        }
                        else
                        {
                            strInput += "9";
                        }
                    }
                    break;
                // Colon, Less, Greater, Question, At, Caret and Underscore have empty cases; those
                // characters come from Semicolon, Comma, Period, Slash, Alpha2, Alpha6 and Minus
                // with shift instead.
                case KeyCode.Colon:
                    {
                    }
                    break;
                // Shift gives ':' and plain gives ';'; both are in the wrong-character list, so a
                // caller filtering with m_WrongChars rejects either.
                case KeyCode.Semicolon:
                    {
                        if (Event.current.shift)
                        {
                            strInput += ":";
                        }
                        else
                        {
                            strInput += ";";
                        }
                    }
                    break;
                case KeyCode.Less:
                    {
                    }
                    break;
                // The Equals key gives '+' with shift, while KeypadPlus below adds '+' without
                // needing shift.
                case KeyCode.Equals:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "+";
                        }
                        else
                        {
                            strInput += "=";
                        }
                    }
                    break;
                case KeyCode.Greater:
                    {
                    }
                    break;
                case KeyCode.Question:
                    {
                    }
                    break;
                case KeyCode.At:
                    {
                    }
                    break;
                // Brackets and braces share this key: '{' with shift, '[' without; both are on the
                // wrong-character list.
                case KeyCode.LeftBracket:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "{";
                        }
                        else
                        {
                            strInput += "[";
                        }
                    }
                    break;
                case KeyCode.Backslash:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "|";
                        }
                        else
                        {
                            // The C# literal holds one backslash, so a single character is
                            // appended, the same as the pipe case with shift.
                            strInput += "\\";
                        }
                    }
                    break;
                case KeyCode.RightBracket:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "}";
                        }
                        else
                        {
                            strInput += "]";
                        }
                    }
                    break;
                case KeyCode.Caret:
                    {
                    }
                    break;
                case KeyCode.Underscore:
                    {
                    }
                    break;
                // The BackQuote key gives '~' with shift and '`' without.
                case KeyCode.BackQuote:
                    {
                        if (Event.current.shift)
                        {
                            strInput += "~";
                        }
                        else
                        {
                            strInput += "`";
                        }
                    }
                    break;
                // Letter case follows only the shift flag; caps lock is not read, so with caps
                // lock on and no shift this still adds a lowercase 'a'.
                case KeyCode.A:
                    {
                        // The same shift test repeats for every letter through Z, so Shift+A gives
                        // 'A' and a plain A gives 'a'.
                        if (Event.current.shift)
                            strInput += "A";
                        else
                            strInput += "a";
                    }
                    break;
                case KeyCode.B:
                    {
                        if (Event.current.shift)
                            strInput += "B";
                        else
                            strInput += "b";
                    }
                    break;
                case KeyCode.C:
                    {
                        if (Event.current.shift)
                            strInput += "C";
                        else
                            strInput += "c";
                    }
                    break;
                case KeyCode.D:
                    {
                        if (Event.current.shift)
                            strInput += "D";
                        else
                            strInput += "d";
                    }
                    break;
                case KeyCode.E:
                    {
                        if (Event.current.shift)
                            strInput += "E";
                        else
                            strInput += "e";
                    }
                    break;
                case KeyCode.F:
                    {
                        if (Event.current.shift)
                            strInput += "F";
                        else
                            strInput += "f";
                    }
                    break;
                case KeyCode.G:
                    {
                        if (Event.current.shift)
                            strInput += "G";
                        else
                            strInput += "g";
                    }
                    break;
                case KeyCode.H:
                    {
                        if (Event.current.shift)
                            strInput += "H";
                        else
                            strInput += "h";
                    }
                    break;
                case KeyCode.I:
                    {
                        if (Event.current.shift)
                            strInput += "I";
                        else
                            strInput += "i";
                    }
                    break;
                case KeyCode.J:
                    {
                        if (Event.current.shift)
                            strInput += "J";
                        else
                            strInput += "j";
                    }
                    break;
                case KeyCode.K:
                    {
                        if (Event.current.shift)
                            strInput += "K";
                        else
                            strInput += "k";
                    }
                    break;
                case KeyCode.L:
                    {
                        if (Event.current.shift)
                            strInput += "L";
                        else
                            strInput += "l";
                    }
                    break;
                case KeyCode.M:
                    {
                        if (Event.current.shift)
                            strInput += "M";
                        else
                            strInput += "m";
                    }
                    break;
                case KeyCode.N:
                    {
                        if (Event.current.shift)
                            strInput += "N";
                        else
                            strInput += "n";
                    }
                    break;
                case KeyCode.O:
                    {
                        if (Event.current.shift)
                            strInput += "O";
                        else
                            strInput += "o";
                    }
                    break;
                case KeyCode.P:
                    {
                        if (Event.current.shift)
                            strInput += "P";
                        else
                            strInput += "p";
                    }
                    break;
                case KeyCode.Q:
                    {
                        if (Event.current.shift)
                            strInput += "Q";
                        else
                            strInput += "q";
                    }
                    break;
                case KeyCode.R:
                    {
                        if (Event.current.shift)
                            strInput += "R";
                        else
                            strInput += "r";
                    }
                    break;
                case KeyCode.S:
                    {
                        if (Event.current.shift)
                            strInput += "S";
                        else
                            strInput += "s";
                    }
                    break;
                case KeyCode.T:
                    {
                        if (Event.current.shift)
                            strInput += "T";
                        else
                            strInput += "t";
                    }
                    break;
                case KeyCode.U:
                    {
                        if (Event.current.shift)
                            strInput += "U";
                        else
                            strInput += "u";
                    }
                    break;
                case KeyCode.V:
                    {
                        if (Event.current.shift)
                            strInput += "V";
                        else
                            strInput += "v";
                    }
                    break;
                case KeyCode.W:
                    {
                        if (Event.current.shift)
                            strInput += "W";
                        else
                            strInput += "w";
                    }
                    break;
                case KeyCode.X:
                    {
                        if (Event.current.shift)
                            strInput += "X";
                        else
                            strInput += "x";
                    }
                    break;
                case KeyCode.Y:
                    {
                        if (Event.current.shift)
                            strInput += "Y";
                        else
                            strInput += "y";
                    }
                    break;
                case KeyCode.Z:
                    {
                        if (Event.current.shift)
                            strInput += "Z";
                        else
                            strInput += "z";
                    }
                    break;
                // Keypad keys ignore shift and always add the printed digit or operator, matching
                // what the top-row digits give without shift.
                case KeyCode.Keypad0:
                    {
                        strInput += "0";
                    }
                    break;
                case KeyCode.Keypad1:
                    {
                        strInput += "1";
                    }
                    break;
                case KeyCode.Keypad2:
                    {
                        strInput += "2";
                    }
                    break;
                case KeyCode.Keypad3:
                    {
                        strInput += "3";
                    }
                    break;
                case KeyCode.Keypad4:
                    {
                        strInput += "4";
                    }
                    break;
                case KeyCode.Keypad5:
                    {
                        strInput += "5";
                    }
                    break;
                case KeyCode.Keypad6:
                    {
                        strInput += "6";
                    }
                    break;
                case KeyCode.Keypad7:
                    {
                        strInput += "7";
                    }
                    break;
                case KeyCode.Keypad8:
                    {
                        strInput += "8";
                    }
                    break;
                case KeyCode.Keypad9:
                    {
                        strInput += "9";
                    }
                    break;
                // KeypadPeriod, Divide, Multiply, Minus and Plus add '.', '/', '*', '-' and '+',
                // all of which are on the wrong-character list.
                case KeyCode.KeypadPeriod:
                    {
                        strInput += ".";
                    }
                    break;
                case KeyCode.KeypadDivide:
                    {
                        strInput += "/";
                    }
                    break;
                case KeyCode.KeypadMultiply:
                    {
                        strInput += "*";
                    }
                    break;
                case KeyCode.KeypadMinus:
                    {
                        strInput += "-";
                    }
                    break;
                case KeyCode.KeypadPlus:
                    {
                        strInput += "+";
                    }
                    break;
                // KeypadEnter adds nothing, the same as Return above.
                case KeyCode.KeypadEnter:
                    {
                    }
                    break;
                case KeyCode.KeypadEquals:
                    {
                        strInput += "=";
                    }
                    break;
            }

            // Logs the whole buffer after every KeyDown handled in this branch, including keys
            // whose case adds nothing.
            CDefine.DebugLog(m_strInput);
        }
        else if (Event.current.keyCode == KeyCode.Return) //포커스가 비워진후에 들어온다.
        {
            // Marks the event as used so later GUI code does not also handle this Return press.
            Event.current.Use();
            // Clearing focus makes the next key presses take the branch above, so typing resumes
            // into this buffer.
            GUIUtility.keyboardControl = 0;
        }
    }

    /// <summary>
    /// Fills m_listWrong with ASCII punctuation followed by extra symbols; Update does not check
    /// against it, so filtering is up to whoever reads m_WrongChars.
    /// </summary>
    void MakeSpecialString() //블로포트 폰트(폰트번들에 추가해줘야 적용된다)
    {
        m_listWrong.Add('!');
        m_listWrong.Add('#');
        m_listWrong.Add('$');
        m_listWrong.Add('^');
        m_listWrong.Add('&');
        m_listWrong.Add('*');
        m_listWrong.Add('(');
        m_listWrong.Add(')');
        m_listWrong.Add('-');
        m_listWrong.Add('_');
        m_listWrong.Add('+');
        m_listWrong.Add('=');
        m_listWrong.Add('\\');
        m_listWrong.Add('"');
        m_listWrong.Add('\'');
        m_listWrong.Add(':');
        m_listWrong.Add(';');
        m_listWrong.Add('/');
        m_listWrong.Add('.');
        m_listWrong.Add(',');
        m_listWrong.Add('<');
        m_listWrong.Add('>');
        m_listWrong.Add('[');
        m_listWrong.Add(']');
        m_listWrong.Add('{');
        m_listWrong.Add('}');
        m_listWrong.Add('`');
        m_listWrong.Add('~');
        m_listWrong.Add('@');
        m_listWrong.Add('%');

        //블로포트폰트에서 추가한것
        m_listWrong.Add('＠');
        m_listWrong.Add('※');
        m_listWrong.Add('☆');
        m_listWrong.Add('★');
        m_listWrong.Add('→');
        m_listWrong.Add('←');
        m_listWrong.Add('♡');
        m_listWrong.Add('♥');
        m_listWrong.Add('♨');
        m_listWrong.Add('☎');
        m_listWrong.Add('♪');
        // '?' is the ASCII question mark, the same character the Slash key produces with shift.
        m_listWrong.Add('?');
    }

    /// <summary>
    /// The setter replaces the list object itself, so the characters added by MakeSpecialString are
    /// replaced, not merged.
    /// </summary>
    public List<char> m_WrongChars
    {
        get { return m_listWrong; }
        set { m_listWrong = value; }
    }

    /// <summary>
    /// Reads and writes m_strInput directly, so unlike strInput this ignores nMaxLength and can set
    /// or clear the buffer at any length.
    /// </summary>
    public string m_strComposition
    {
        get { return m_strInput; }
        set { m_strInput = value; }
    }

    public string strInput
    {
        get { return m_strInput; }
        set
        {
            // The check uses the current length, not the new value: with nMaxLength 3 and a
            // two-character buffer, the third character is accepted and any later append is
            // refused.
            if (m_strInput.Length < m_nMaxLength)
            {
                // Logs the length before the change, once for each accepted assignment.
                CDefine.DebugLog(m_strInput.Length);
                m_strInput = value;
            }
        }
    }


    /// <summary>
    /// Read by the strInput setter at every append; lowering it below the current length does not
    /// shorten the buffer.
    /// </summary>
    public int nMaxLength
    {
        get { return m_nMaxLength; }
        set { m_nMaxLength = value; }
    }
}
