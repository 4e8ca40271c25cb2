using System;
using System.Windows.Forms;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Shows the wait cursor until disposed, then puts the previous cursor back.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previousCursor;
        }
    }
}
