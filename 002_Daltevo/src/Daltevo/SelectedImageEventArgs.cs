/*
 * Event data holding an image src exactly as passed to the constructor, exposed read-only through
 * Src.
 */
using System;

namespace Daltevo
{
    public class SelectedImageEventArgs : EventArgs
    {
        private string _src;

        public SelectedImageEventArgs(string src)
        {
            _src = src;
        }

        public string Src
        {
            get { return _src; }
        }
    }
}
