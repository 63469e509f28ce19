/*
 * Plain data holder pairing an integer SyncFor key with the DateTime it was last synced.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class LastSyncDetail
    {
        public int ID { get; set; }
        public int SyncFor { get; set; }
        public DateTime LastSyncDate { get; set; }
    }
}
