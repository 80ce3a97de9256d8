/*
 * Holds one row of the export grid: Id is the 1-based display number, Name the label shown,
 * Selected the tick box, and NameE the table name, bound as a hidden column.
 */
namespace eShop.ItemDB.ExportTool
{
    public class TableFile
    {
        private int id;
        private string name;
        private bool selected;
        private string nameE;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
        public string NameE
        {
            get { return nameE; }
            set { nameE = value; }
        }
    }
}
