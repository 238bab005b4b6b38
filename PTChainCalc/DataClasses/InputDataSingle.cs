/*
 * Holds the inputs for checking one chosen chain as a plain mutable record, with each property
 * passing straight through to its field. Unlike InputData, it keeps tooth counts as doubles and
 * the link count as an int, and it adds pitch, chain length and strand count. Temperature is the
 * only nullable field; every other numeric field reads 0 until it is set.
 */
namespace PTChainCalc.DataClasses
{
    public class InputDataSingle
    {
        private double pitch;
        /// <summary>
        /// The chain and dimension selections are strings and stay null until assigned.
        /// </summary>
        private string selectedChain;
        private string selectedDimen;
        private double ratedPower;
        private double ratedTorque;
        private double serviceFactor;
        private double drive_r_speed;
        private double drive_n_speed;
        /// <summary>
        /// Tooth counts are doubles, so they can enter floating-point arithmetic without a cast.
        /// </summary>
        private double drive_r_noTeeth;
        private double drive_n_noTeeth;
        private double centerDistance;
        private double chainLength;
        private int noStrands;
        /// <summary>
        /// Null marks a temperature that was never given, which is distinct from an explicit 0.
        /// </summary>
        private double? temperature = null;

        /// <summary>
        /// Unlike InputData.NoLinks, which is a string, this field is an int, so copying between
        /// the two classes requires parsing.
        /// </summary>
        private int noLinks;

        public double Pitch
        {
            get { return pitch; }
            set { pitch = value; }
        }

        public string SelectedChain
        {
            get { return selectedChain; }
            set { selectedChain = value; }
        }

        public string SelectedDimen
        {
            get { return selectedDimen; }
            set { selectedDimen = value; }
        }

        public double RatedPower
        {
            get { return ratedPower; }
            set { ratedPower = value; }
        }

        public double RatedTorque
        {
            get { return ratedTorque; }
            set { ratedTorque = value; }
        }

        public double ServiceFactor
        {
            get { return serviceFactor; }
            set { serviceFactor = value; }
        }

        public double DriveRSpeed
        {
            get { return drive_r_speed; }
            set { drive_r_speed = value; }
        }

        public double DriveNSpeed
        {
            get { return drive_n_speed; }
            set { drive_n_speed = value; }
        }

        public double DriveRNoTeeth
        {
            get { return drive_r_noTeeth; }
            set { drive_r_noTeeth = value; }
        }

        public double DriveNNoTeeth
        {
            get { return drive_n_noTeeth; }
            set { drive_n_noTeeth = value; }
        }

        public double CenterDistance
        {
            get { return centerDistance; }
            set { centerDistance = value; }
        }

        public double ChainLength
        {
            get { return chainLength; }
            set { chainLength = value; }
        }

        public int NoStrands
        {
            get { return noStrands; }
            set { noStrands = value; }
        }

        public double? Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }

        public int NoLinks
        {
            get { return noLinks; }
            set { noLinks = value; }
        }
    }
}
