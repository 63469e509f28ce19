/*
 * Result row of a work order's project manager ID and name.
 */
namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetWorkOrderProjectManager_Result
    {
        public int ProjectManagerID { get; set; }
        public string ProjectManager { get; set; }
    }
}
