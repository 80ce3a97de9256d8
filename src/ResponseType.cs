/*
 * Marks the reply kind a request asks for: text, file or DataTable.
 */
namespace eShop.ItemDB.ExportTool
{
    public enum ResponseType
    {
        str = 0,
        file = 1,
        dt = 2,
    }
}
