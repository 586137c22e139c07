using System;

namespace Daltevo
{
    /// <summary>
    /// Raised by FormCss when its whitespace check box changes, with the stylesheet selected.
    /// </summary>
    public class WhiteSpaceCheckedChangedEventArgs : EventArgs
    {
        private bool _checkedStatus;
        private CssSelection _selectedIndex;

        public WhiteSpaceCheckedChangedEventArgs(bool checkedStatus, CssSelection selectedIndex)
        {
            _checkedStatus = checkedStatus;
            _selectedIndex = selectedIndex;
        }

        public bool CheckedStatus
        {
            get { return _checkedStatus; }
        }

        public CssSelection SelectedIndex
        {
            get { return _selectedIndex; }
        }
    }
}
