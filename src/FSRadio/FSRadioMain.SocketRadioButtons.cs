/*
 * Pushes every button graphic a socket client needs, drawn in the current AppSettings.ButtonColor,
 * as a series of ButtonImage events. SendRadioButtons builds each image with Tools.GetButton, or
 * with ImageHelper.SvgToPng for three constant-named icons. It turns the image into a Base64
 * string with ImageHelper.ToBase64String and passes the message to SendSocketData. SendSocketData
 * forwards to the form's SocketController only when that controller is set, so calling
 * SendRadioButtons before a controller exists sends nothing. Most controls go out as an up/down
 * pair under one Name, told apart by the Down flag, and the volume scale is also sent as a series
 * of indexed images.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio {
    public partial class FSRadioMain : Form {
        /// <summary>
        /// Sends messages in source order, one SendSocketData call each, so the controller receives
        /// them in that order. Each image is rendered and encoded before SendSocketData is reached,
        /// so that work happens even when SocketController is null. Every message sets On to true.
        /// AppSettings.ButtonColor is read again for each image, so a colour change shows up the
        /// next time this method runs.
        /// </summary>
        private void SendRadioButtons() {
            // Knob graphics use the three-argument Tools.GetButton overload, which has no pressed
            // variant, so each knob is sent once with Down false.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "volume-knob",
                Image = ImageHelper.ToBase64String(Tools.GetButton("volumeknob", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // The unindexed volume scale image. It goes out before the indexed series below under
            // the same Name, and it sets no Index.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "volume-scale",
                Image = ImageHelper.ToBase64String(Tools.GetButton("volumescale", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // Steps by 4 from 0 to 100 inclusive (0, 4, 8, …, 96, 100), which gives 26 images.
            // Changing the step or the bounds changes which Index values a receiver can look up. A
            // step that does not divide 100, such as 3, would stop at 99 and never send 100.
            for (int i = 0; i <= 100; i += 4) {
                // Passes i to the integer overload of Tools.GetButton and also copies it to Index,
                // so each image and its Index agree. Down is not assigned here, so it keeps
                // whatever default ButtonImage gives it.
                this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                    Name = "volume-scale",
                    Image = ImageHelper.ToBase64String(Tools.GetButton("volumescale", i, true, AppSettings.ButtonColor)),
                    On = true,
                    Index = i
                });
            }
            // From here on, pressable controls use the overload that takes a second boolean. Its
            // value matches the message's Down flag: false for the resting image, true for the
            // pressed one. Both images of a pair share one Name, so Name and Down together
            // identify an image.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "power",
                Image = ImageHelper.ToBase64String(Tools.GetButton("power", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // Pressed variant of power under the same Name as the message above. When editing,
            // keep the boolean passed to GetButton and the Down flag in step.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "power",
                Image = ImageHelper.ToBase64String(Tools.GetButton("power", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // Mode knob, sent once with Down false like the other knobs.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "mode-knob",
                Image = ImageHelper.ToBase64String(Tools.GetButton("rangeknob", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // Scale graphics, like knobs, use the three-argument overload and are sent once.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "mode-scale",
                Image = ImageHelper.ToBase64String(Tools.GetButton("modescale", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // The tune control is a knob plus a scale. Both are single images with Down false.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-tune-knob",
                Image = ImageHelper.ToBase64String(Tools.GetButton("tuneknob", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-tune-scale",
                Image = ImageHelper.ToBase64String(Tools.GetButton("tunescale", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // The range control follows the same knob-plus-scale pattern as tune.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-range-knob",
                Image = ImageHelper.ToBase64String(Tools.GetButton("rangeknob", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-range-scale",
                Image = ImageHelper.ToBase64String(Tools.GetButton("rangescale", true, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // Radio section buttons. The play, like, library and search keys are also used later
            // under spotify- and unprefixed names. Each entry passes its key separately, so
            // changing the key string here changes only this Name's image.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-play",
                Image = ImageHelper.ToBase64String(Tools.GetButton("play", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            // Pressed play image for the radio section. The Name repeats so a receiver can swap
            // between the two images on press and release.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-play",
                Image = ImageHelper.ToBase64String(Tools.GetButton("play", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-like",
                Image = ImageHelper.ToBase64String(Tools.GetButton("like", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-like",
                Image = ImageHelper.ToBase64String(Tools.GetButton("like", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-library",
                Image = ImageHelper.ToBase64String(Tools.GetButton("library", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-library",
                Image = ImageHelper.ToBase64String(Tools.GetButton("library", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-search",
                Image = ImageHelper.ToBase64String(Tools.GetButton("search", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-search",
                Image = ImageHelper.ToBase64String(Tools.GetButton("search", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // The key mode_range is the only one in this file written with an underscore. It is
            // passed to GetButton exactly as written.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-mode-range",
                Image = ImageHelper.ToBase64String(Tools.GetButton("mode_range", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "radio-mode-range",
                Image = ImageHelper.ToBase64String(Tools.GetButton("mode_range", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // GPS controls, one up/down pair per Name. Names carry the gps- prefix and GetButton
            // keys do not. Keys also need not match names: gps-recenter draws "target" and
            // gps-delete draws "trash".
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-recenter",
                Image = ImageHelper.ToBase64String(Tools.GetButton("target", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-recenter",
                Image = ImageHelper.ToBase64String(Tools.GetButton("target", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // Uses the same "search" key as radio-search, but under a separate Name so a receiver
            // can keep the two apart.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-search",
                Image = ImageHelper.ToBase64String(Tools.GetButton("search", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-search",
                Image = ImageHelper.ToBase64String(Tools.GetButton("search", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // Waypoint, eraser, delete, track, weather and settings all follow the same pattern:
            // resting image first, then pressed image.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-waypoint",
                Image = ImageHelper.ToBase64String(Tools.GetButton("waypoint", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-waypoint",
                Image = ImageHelper.ToBase64String(Tools.GetButton("waypoint", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-eraser",
                Image = ImageHelper.ToBase64String(Tools.GetButton("eraser", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-eraser",
                Image = ImageHelper.ToBase64String(Tools.GetButton("eraser", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-delete",
                Image = ImageHelper.ToBase64String(Tools.GetButton("trash", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-delete",
                Image = ImageHelper.ToBase64String(Tools.GetButton("trash", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-track",
                Image = ImageHelper.ToBase64String(Tools.GetButton("track", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-track",
                Image = ImageHelper.ToBase64String(Tools.GetButton("track", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-weather",
                Image = ImageHelper.ToBase64String(Tools.GetButton("weather", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-weather",
                Image = ImageHelper.ToBase64String(Tools.GetButton("weather", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-settings",
                Image = ImageHelper.ToBase64String(Tools.GetButton("settings", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "gps-settings",
                Image = ImageHelper.ToBase64String(Tools.GetButton("settings", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // Spotify playback controls, again as up/down pairs with spotify- prefixed names and
            // unprefixed GetButton keys.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-shuffle",
                Image = ImageHelper.ToBase64String(Tools.GetButton("shuffle", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-shuffle",
                Image = ImageHelper.ToBase64String(Tools.GetButton("shuffle", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-previous",
                Image = ImageHelper.ToBase64String(Tools.GetButton("previous", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-previous",
                Image = ImageHelper.ToBase64String(Tools.GetButton("previous", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // spotify-play uses the same "play" key as radio-play. Only the Name differs, so a
            // receiver keeps separate entries for the two.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-play",
                Image = ImageHelper.ToBase64String(Tools.GetButton("play", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-play",
                Image = ImageHelper.ToBase64String(Tools.GetButton("play", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-next",
                Image = ImageHelper.ToBase64String(Tools.GetButton("next", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-next",
                Image = ImageHelper.ToBase64String(Tools.GetButton("next", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-repeat",
                Image = ImageHelper.ToBase64String(Tools.GetButton("repeat", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-repeat",
                Image = ImageHelper.ToBase64String(Tools.GetButton("repeat", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // spotify-like, spotify-library and spotify-search reuse the keys of their radio-
            // counterparts and differ only in Name.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-like",
                Image = ImageHelper.ToBase64String(Tools.GetButton("like", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-like",
                Image = ImageHelper.ToBase64String(Tools.GetButton("like", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-library",
                Image = ImageHelper.ToBase64String(Tools.GetButton("library", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-library",
                Image = ImageHelper.ToBase64String(Tools.GetButton("library", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-queue",
                Image = ImageHelper.ToBase64String(Tools.GetButton("queue", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-queue",
                Image = ImageHelper.ToBase64String(Tools.GetButton("queue", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-search",
                Image = ImageHelper.ToBase64String(Tools.GetButton("search", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-search",
                Image = ImageHelper.ToBase64String(Tools.GetButton("search", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // The devices pair is the last spotify- entry before the constant-named icons.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-devices",
                Image = ImageHelper.ToBase64String(Tools.GetButton("devices", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "spotify-devices",
                Image = ImageHelper.ToBase64String(Tools.GetButton("devices", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // These three icons are not drawn by Tools.GetButton. The constant is both the message
            // Name and the first argument to ImageHelper.SvgToPng, which is called with the button
            // colour, Color.Transparent, 512 and false. Each is sent once with Down false, so
            // these names have no pressed variant.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = RADIO,
                Image = ImageHelper.ToBase64String(ImageHelper.SvgToPng(RADIO, AppSettings.ButtonColor, Color.Transparent, 512, false)),
                On = true,
                Down = false
            });
            // Same SvgToPng call as above with the SPOTIFY constant. Name and source are the same
            // value, so renaming the constant changes both.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = SPOTIFY,
                Image = ImageHelper.ToBase64String(ImageHelper.SvgToPng(SPOTIFY, AppSettings.ButtonColor, Color.Transparent, 512, false)),
                On = true,
                Down = false
            });
            // HEART follows the same single-image SvgToPng pattern as the two icons before it.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = HEART,
                Image = ImageHelper.ToBase64String(ImageHelper.SvgToPng(HEART, AppSettings.ButtonColor, Color.Transparent, 512, false)),
                On = true,
                Down = false
            });
            // Unprefixed play, pause, repeat and repeatone pairs, sent after the section-specific
            // names. These bare names are separate from radio-play and spotify-play, even though
            // play draws the same key.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "play",
                Image = ImageHelper.ToBase64String(Tools.GetButton("play", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "play",
                Image = ImageHelper.ToBase64String(Tools.GetButton("play", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // pause exists only as an unprefixed pair in this method. No section-prefixed pause
            // Name is sent.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "pause",
                Image = ImageHelper.ToBase64String(Tools.GetButton("pause", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "pause",
                Image = ImageHelper.ToBase64String(Tools.GetButton("pause", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "repeat",
                Image = ImageHelper.ToBase64String(Tools.GetButton("repeat", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "repeat",
                Image = ImageHelper.ToBase64String(Tools.GetButton("repeat", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
            // repeatone is the final pair. A button added below it will reach SendSocketData after
            // every existing image.
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "repeatone",
                Image = ImageHelper.ToBase64String(Tools.GetButton("repeatone", true, false, AppSettings.ButtonColor)),
                On = true,
                Down = false
            });
            this.SendSocketData(EventType.ButtonImage, new ButtonImage() {
                Name = "repeatone",
                Image = ImageHelper.ToBase64String(Tools.GetButton("repeatone", true, true, AppSettings.ButtonColor)),
                On = true,
                Down = true
            });
        }
        /// <summary>
        /// The single path from this form to the socket. When SocketController is null the call
        /// returns without sending and without throwing, so callers need no check of their own.
        /// encode defaults to true and is forwarded unchanged to SendData together with the event
        /// type and the payload object.
        /// </summary>
        private void SendSocketData(EventType type, object data, bool encode = true) {
            // This null test is the only guard. Nothing is queued, so data sent while no
            // controller is set is dropped, not delivered later.
            if (this.SocketController != null) {
                // The payload object is passed as it is. This method does no Base64 or other
                // encoding of its own, and SendRadioButtons supplies images that are already
                // Base64 strings.
                this.SocketController.SendData(type, data, encode);
            }
        }
    }
}
