/*
 * Carries the inputs of a run over a list of selected chains in one mutable object, with no
 * validation or calculation of its own. Every property reads and writes its backing field
 * directly, so values arrive exactly as the caller set them. Tooth counts, link count and optimal
 * center distance are kept as strings, while speeds, power, torque, service factor and center
 * distance are doubles.
 */
using System.Collections;

namespace PTChainCalc.DataClasses
{
    public class InputData
    {
        /// <summary>
        /// Because this is an untyped ArrayList, items come back as object and the reader must cast
        /// them. The getter returns the same list instance, so changes made through it are seen by
        /// every holder of this object.
        /// </summary>
        private ArrayList selectedChains;
        private double ratedPower;
        private double ratedTorque;
        private double serviceFactor;
        private double drive_r_speed;
        private double drive_n_speed;
        /// <summary>
        /// The nullable fields start as null, so a reader can tell a value that was never set
        /// (HasValue is false) from an explicit zero. The plain double and int fields default to 0
        /// instead.
        /// </summary>
        private double? drive_n_speed_tol = null;
        /// <summary>
        /// The string fields default to null rather than to an empty string, so readers must handle
        /// null when the caller leaves them unset.
        /// </summary>
        private string noLinks;
        private string drive_r_noTeeth;
        private string drive_n_noTeeth;
        private string centerDistanceOptimal;
        private double centerDistance;
        private double? centerDistanceTolPlus = null;
        private double? centerDistanceTolMinus = null;
        private int smallerSprocketTeethMin;
        private int smallerSprocketTeethMax;
        private double? temperature= null;

        public ArrayList SelectedChains
        {
            get { return selectedChains; }
            set { selectedChains = value; }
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

        public double? DriveNSpeedTol
        {
            get { return drive_n_speed_tol; }
            set { drive_n_speed_tol = value; }
        }

        public string NoLinks
        {
            get { return noLinks; }
            set { noLinks = value; }
        }

        public string DriveRNoTeeth
        {
            get { return drive_r_noTeeth; }
            set { drive_r_noTeeth = value; }
        }

        public string DriveNNoTeeth
        {
            get { return drive_n_noTeeth; }
            set { drive_n_noTeeth = value; }
        }

        public string CenterDistanceOptimal
        {
            get { return centerDistanceOptimal; }
            set { centerDistanceOptimal = value; }
        }

        public double CenterDistance
        {
            get { return centerDistance; }
            set { centerDistance = value; }
        }

        public double? CenterDistanceTolPlus
        {
            get { return centerDistanceTolPlus; }
            set { centerDistanceTolPlus = value; }
        }

        public double? CenterDistanceTolMinus
        {
            get { return centerDistanceTolMinus; }
            set { centerDistanceTolMinus = value; }
        }

        public int SmallerSprocketTeethMin
        {
            get { return smallerSprocketTeethMin; }
            set { smallerSprocketTeethMin = value; }
        }

        public int SmallerSprocketTeethMax
        {
            get { return smallerSprocketTeethMax; }
            set { smallerSprocketTeethMax = value; }
        }

        public double? Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }
    }
}
