/*
 * Pairs a name with a delegate that produces text on demand. Both are fixed at construction, and
 * the delegate is handed out without being run, so callers get current text by invoking it.
 */
using System;

namespace LORRIRIA
{
    /// <summary>
    /// Pairs a text getter with a name.
    /// </summary>
    internal sealed class TextProvider
    {
        private readonly Func<string> _getText;
        private readonly string _name;

        public TextProvider(Func<string> getText, string name)
        {
            _getText = getText;
            _name = name;
        }

        internal Func<string> GetText
        {
            get { return _getText; }
        }

        internal string Name
        {
            get { return _name; }
        }
    }
}
