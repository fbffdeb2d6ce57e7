namespace DalleRa
{
    /// <summary>
    /// One row of the price list and one record of notifi.db; id is the LiteDB id.
    /// </summary>
    public class drug
    {
        public int conter { get; set; }
        public string name { get; set; }
        public string azad { get; set; }
        public string tamin { get; set; }
        public string khadamat { get; set; }
        public string artesh { get; set; }
        public string codeb { get; set; }
        public int id { get; set; }
        public bool showed { get; set; }
    }
}
