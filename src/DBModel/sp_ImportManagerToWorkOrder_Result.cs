/*
 * Result row carrying error details from the procedure that imports managers into work orders.
 * Each numeric field is nullable, and the procedure and message names are text.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_ImportManagerToWorkOrder_Result
    {
        public Nullable<int> ErrorNumber { get; set; }
        public Nullable<int> ErrorSeverity { get; set; }
        public Nullable<int> ErrorState { get; set; }
        public string ErrorProcedure { get; set; }
        public Nullable<int> ErrorLine { get; set; }
        public string ErrorMessage { get; set; }
    }
}
