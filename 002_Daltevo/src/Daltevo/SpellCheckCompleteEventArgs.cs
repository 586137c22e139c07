using System;

namespace Daltevo
{
    public delegate void SpellCheckCompleteEventHandler(object sender, SpellCheckCompleteEventArgs e);

    /// <summary>
    /// Carries what NetSpellDictionary renders when a spell check reaches the end of the text.
    /// </summary>
    public class SpellCheckCompleteEventArgs : EventArgs
    {
        private string _result;

        public SpellCheckCompleteEventArgs(string result)
        {
            _result = result;
        }

        public string Result
        {
            get { return _result; }
        }
    }
}
