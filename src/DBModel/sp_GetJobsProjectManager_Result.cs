/*
 * Result row of a user ID and name listed as a project manager.
 */
namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetJobsProjectManager_Result
    {
        public int ID { get; set; }
        public string UserName { get; set; }
    }
}
