namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class Role
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
