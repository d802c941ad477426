// Replacement for the Janus GridEX grid, which can't be had here: only the members that the
// project's forms use, over WinForms' own DataGridView.
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public enum InheritableBoolean { Default, True, False }
    public enum EnterKeyBehavior { None, NextCell, NextRow }
    public enum GridLineStyle { None, Solid }
    public enum VisualStyle { Standard, VS2005, Office2007 }

    public class GridEXLayout
    {
        public string LayoutString { get; set; }
    }

    public class GridEX : DataGridView
    {
        public GridEX()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }

        public InheritableBoolean AllowEdit
        {
            get { return ReadOnly ? InheritableBoolean.False : InheritableBoolean.True; }
            set { ReadOnly = value == InheritableBoolean.False; }
        }

        /// <summary>
        /// DesignTimeLayout, EnterKeyBehavior, VisualStyle and GroupByBoxVisible are only stored in
        /// this stub and change nothing on screen, unlike Janus GridEX, which applies them.
        /// </summary>
        public GridEXLayout DesignTimeLayout { get; set; }
        public EnterKeyBehavior EnterKeyBehavior { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public bool GroupByBoxVisible { get; set; }

        public GridLineStyle GridLineStyle
        {
            get { return CellBorderStyle == DataGridViewCellBorderStyle.None ? GridLineStyle.None : GridLineStyle.Solid; }
            set { CellBorderStyle = value == GridLineStyle.None ? DataGridViewCellBorderStyle.None : DataGridViewCellBorderStyle.Single; }
        }

        /// <summary>Builds the columns anew from the DataSource.</summary>
        public void RetrieveStructure()
        {
            object source = DataSource;
            DataSource = null;
            Columns.Clear();
            AutoGenerateColumns = true;
            DataSource = source;
        }
    }
}
