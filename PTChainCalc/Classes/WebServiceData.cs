namespace PTChainCalc.Classes
{
    /// <summary>
    /// One commercial message as the message service lists it.
    /// </summary>
    class WebServiceData
    {
        public int ApplicationID { get; set; }
        public int LngID { get; set; }
        public int MessageID { get; set; }
        public int RecordID { get; set; }
        public string StartDate { get; set; }
        public string ExpirationDate { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
    }
}
