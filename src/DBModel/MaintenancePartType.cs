namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class MaintenancePartType
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }
}
