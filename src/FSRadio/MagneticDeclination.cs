/*
 * The shape of a magnetic declination response for JSON deserialization. It holds a list of Result
 * entries with numeric position, elevation and declination fields, plus model, version and a Units
 * object whose string fields name the unit of each result field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FSRadio
{
    public class MagneticDeclination
    {
        public class Result
        {
            public double date { get; set; }
            public double elevation { get; set; }
            public double declination { get; set; }
            public double latitude { get; set; }
            public double declnation_sv { get; set; }
            public double declination_uncertainty { get; set; }
            public double longitude { get; set; }
        }

        public class Units
        {
            public string elevation { get; set; }
            public string declination { get; set; }
            public string declination_sv { get; set; }
            public string latitude { get; set; }
            public string declination_uncertainty { get; set; }
            public string longitude { get; set; }
        }

        /// <summary>
        /// The list is left null if the JSON has no result field.
        /// </summary>
        public List<Result> result { get; set; }
        public string model { get; set; }
        public Units units { get; set; }
        public string version { get; set; }
    }
}
