/*
 * Holds one calculated chain-drive solution as a set of settable properties with no logic of its
 * own. Several numbers have a string twin, such as DriveNSpeed and StrDriveNSpeed, so a display
 * text can be kept beside the raw value.
 */
namespace PTChainCalc.Calculation
{
    /// <summary>
    /// One calculated solution, as the results grids bind to it.
    /// </summary>
    public class ResultsData
    {
        public int id { get; set; }
        public string ChainType { get; set; }
        public string ChainId { get; set; }
        public string Dimension { get; set; }
        public double DriveRNoTeeth { get; set; }
        public double DriveNNoTeeth { get; set; }
        public double Ratio { get; set; }
        public double DriveRSpeed { get; set; }
        public double DriveNSpeed { get; set; }
        /// <summary>
        /// The Str twins are plain strings, so they can hold formatted or non-numeric text; nothing
        /// in this class keeps them in step with the double beside them.
        /// </summary>
        public string StrDriveNSpeed { get; set; }
        public double TransferredPower { get; set; }
        public string StrTransferredPower { get; set; }
        public double ChainSpeed { get; set; }
        public string StrChainSpeed { get; set; }
        public double MaxChainSpeed { get; set; }
        public double CenterDistance { get; set; }
        public string StrCenterDistance { get; set; }
        public double ActualServiceFactor { get; set; }
        public string StrActualServiceFactor { get; set; }
        public int NoStrands { get; set; }
        public string DriveRDsgn { get; set; }
        public string DriveNDsgn { get; set; }
        public double NoLinks { get; set; }
        public double Pitch { get; set; }
        public string ChainDsgn { get; set; }
        public double Fu { get; set; }
        public double Fc { get; set; }
        public double FB { get; set; }
        public double Fr { get; set; }
        public double SB { get; set; }
        public double SD { get; set; }
        public double p { get; set; }
        public double SP { get; set; }
        public string recDesignLimits { get; set; }
        public double Price { get; set; }
        public string PriceIndex { get; set; }
        /// <summary>
        /// These two texts start empty rather than null, so text can be appended without a null
        /// check; every other string property starts as null.
        /// </summary>
        public string gridMessages { get; set; } = "";
        public string detailMessages { get; set; } = "";
    }
}
