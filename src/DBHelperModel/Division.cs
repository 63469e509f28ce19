/*
 * Holds division settings as plain strings: custom report text, purchase and sales GL codes,
 * purchase and sales stock codes, and rv.
 */
namespace SelreNor.WebAPI.DBHelperModel
{
    using System.ComponentModel.DataAnnotations;
    
    public partial class Division
    {
        public string rv { get; set; }
        public string CustomReports { get; set; }
        public string GLCodePurchases { get; set; }
        public string GLCodeSales { get; set; }
        public string StockCodePurchases { get; set; }
        public string StockCodeSales { get; set; }
    }
}
