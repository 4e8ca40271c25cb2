using System;
using System.Windows.Forms;

namespace renrelio.vbecs.GUI.common
{
    /// <summary>
    /// Helpers the screens share.
    /// </summary>
    public static class VbecsFunction
    {
        /// <summary>
        /// Sizes each column to the wider of its header and its contents.
        /// </summary>
        public static void SetColumnWidths(ListView listView)
        {
            foreach (ColumnHeader column in listView.Columns)
            {
                listView.AutoResizeColumn(column.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
                int contentWidth = column.Width;
                listView.AutoResizeColumn(column.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
                column.Width = Math.Max(contentWidth, column.Width);
            }
        }
    }
}
