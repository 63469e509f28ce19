namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class AccessRole
    {
        public int ID { get; set; }
        public int RoleID { get; set; }
        public string ModuleName { get; set; }
        public bool ViewAccess { get; set; }
        public bool AddAccess { get; set; }
        public bool EditAccess { get; set; }
        public bool SyncAccess { get; set; }
    }
}
