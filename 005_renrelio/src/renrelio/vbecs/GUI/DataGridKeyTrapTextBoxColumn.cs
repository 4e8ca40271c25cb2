/*
 * Draws a data grid text box column whose cell background is light gray or white, chosen from the
 * column's header text and the reactivity phase stored in column 9 of the row being painted. Paint
 * picks the brush and then always hands off to the base column's Paint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Data.SqlClient;
using renrelio.vbecs.Common;
using renrelio.vbecs.BLL;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Summary description for DataGridKeyTrapTextBoxColumn.
    /// </summary>
    public class DataGridKeyTrapTextBoxColumn : System.Windows.Forms.DataGridTextBoxColumn
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Defaults to true until ProcessAcross is set.
        /// </summary>
        private bool _processAcross = true;

        public DataGridKeyTrapTextBoxColumn()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose; the base class is
            // disposed either way.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        /// <summary>
        /// Setter to process across or down on keypad
        /// </summary>
        public bool ProcessAcross
        {
            get { return _processAcross; }
            set { _processAcross = value; }
        }

        protected override void Paint(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
        {

            try
            {
                DataGrid dg;
                dg = this.DataGridTableStyle.DataGrid;
                // If column 9 is null or not numeric, the exception skips the brush choice and the
                // cell keeps the brush the caller passed in.
                ReactivityPhase _dr = (ReactivityPhase)Convert.ToInt32(dg[RowNum, 9].ToString());
                // Headers are trimmed and compared exactly, asterisks included; for IS* and IAT* a
                // row in the matching phase is gray and any other row is white.
                if (this.HeaderText.Trim() == "IS*")
                {
                    if (_dr.Equals(ReactivityPhase.Immediate))
                    {
                        BackBrush = Brushes.LightGray;
                    }
                    else
                    {
                        BackBrush = Brushes.White;
                    }
                }
                else if (this.HeaderText.Trim() == "IAT*")
                {
                    if ((_dr.Equals(ReactivityPhase.InvitroAntiglobulin)))
                    {
                        BackBrush = Brushes.LightGray;
                    }
                    else
                    {
                        BackBrush = Brushes.White;
                    }

                }
                else if (this.HeaderText.Trim() == "CC*")
                {
                    // Int32.Parse("0").ToString() is the text "0". CC* is white only for a
                    // CrossMatch or Immediate row with "0" in column 3 and column 6 empty or "0";
                    // for example, a CrossMatch row with 2 in column 3 is gray.
                    if (((_dr.Equals(ReactivityPhase.CrossMatch)) && ((dg[RowNum, 3].ToString().Trim() == Int32.Parse("0").ToString()) &&
                        ((dg[RowNum, 6].ToString().Trim() == string.Empty) || (dg[RowNum, 6].ToString().Trim() == Int32.Parse("0").ToString())))) ||
                        ((_dr.Equals(ReactivityPhase.Immediate)) && (dg[RowNum, 3].ToString().Trim() == Int32.Parse("0").ToString()) &&
                        ((dg[RowNum, 6].ToString().Trim() == string.Empty) || (dg[RowNum, 6].ToString().Trim() == Int32.Parse("0").ToString()))))
                    {
                        BackBrush = Brushes.White;
                    }
                    else
                    {
                        BackBrush = Brushes.LightGray;
                    }
                }
                else
                {
                    // Any other header is white.
                    BackBrush = Brushes.White;
                }
            }
            catch (Exception)
            {
            }
            finally
            {

                // Placed in finally so every cell is still drawn, even after an exception.
                base.Paint(g, Bounds, Source, RowNum, BackBrush, ForeBrush, AlignToRight);
            }

        }

    }
}
