/*
 * Result row of a division's ID, name and abbreviation.
 */
namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetDivisionForCalendar_Result
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
