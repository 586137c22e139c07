/*
 * Event data for a text change, holding the text and, when given, a character count.
 */
using System;

namespace Daltevo
{
    public class TextChangedEventArgs : EventArgs
    {
        private int _characterCount;
        private string _data;

        public TextChangedEventArgs(string data, int characterCount)
        {
            _data = data;
            _characterCount = characterCount;
        }
        /// <summary>
        /// Without a count, CharacterCount stays at its default of zero.
        /// </summary>
        public TextChangedEventArgs(string data)
        {
            _data = data;
        }

        public int CharacterCount
        {
            get { return _characterCount; }
        }
        public string Data
        {
            get { return _data; }
        }
    }
    
}
