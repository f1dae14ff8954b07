/*
 * Holds an icon's image reference and display name as two plain strings.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FSRadio
{
    public class AircraftIcon
    {
        public string Image { get; set; }
        public string Name { get; set; }
    }
}
