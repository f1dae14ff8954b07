/*
 * Flags choosing which weather map layers are shown, plus an available flag; nothing here combines
 * or checks them.
 */
namespace FSRadio
{
    /// <summary>
    /// Openweathermap.org maps options (http://openweathermap.org/api/)
    /// </summary>
    public class OpenWeatherMapOptions
    {
        public bool clouds { get; set; }
        public bool pressure { get; set; }
        public bool wind { get; set; }
        public bool temperature { get; set; }
        public bool precipitation { get; set; }
        public bool radar { get; set; }
        public bool available { get; set; }
    }
}
