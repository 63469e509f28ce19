namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class Division
    {
        public int ID { get; set; }
        public int OldDivisionID { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
