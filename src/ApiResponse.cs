/*
 * Error body shape; Result and Post throw its Message on server errors.
 */
namespace eShop.ItemDB.ExportTool
{
    public class ApiResponse
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public string ErrorCode { get; set; }
    }
}
