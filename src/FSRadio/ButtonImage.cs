/*
 * Holds a button's name, image text and down/on flags, plus an Index.
 */
using System;

namespace FSRadio
{
    public class ButtonImage
    {
        public ButtonImage()
        {
            // Index defaults to -1 rather than 0 until a caller sets it.
            this.Index = -1;
        }

        public String Name { get; set; }
        public String Image { get; set; }
        public bool Down { get; set; }
        public Boolean On { get; set; }
        public int Index { get; set; }
    }
}
