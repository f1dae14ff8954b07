/*
 * Models a tracked aircraft as a set of settable position, speed and identity properties, plus a
 * string Id and an uppercased ToString. AiAircraft differs only in building Id from the absolute
 * value of AircraftId. The constructors take one of two paths. One path stamps LastUpdateTime with
 * the local time, and can also set UserId. The other fills a new instance from an existing one
 * through PropertyCopier.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FSRadio
{
    #region Aircraft Types
    public class AiAircraft : Aircraft
    {
        public override string Id
        {

            get
            {
                // Math.Abs turns an AircraftId of -42 into "42"; for int.MinValue it throws
                // OverflowException instead.
                return Math.Abs(AircraftId).ToString();
            }
        }
    }

    public class Aircraft
    {
        public virtual int AircraftId { get; set; }
        public virtual Guid UserId { get; set; }
        public virtual string Callsign { get; set; }
        public string AircraftName { get; set; }
        public virtual string AtcType { get; set; }
        public virtual string AtcModel { get; set; }
        public virtual double Latitude { get; set; }
        public virtual double Longitude { get; set; }
        public virtual Int32 Altitude { get; set; }
        public virtual double Heading { get; set; }
        public virtual Int32 AirspeedIndicated { get; set; }
        public virtual Int32 AirspeedTrue { get; set; }
        public virtual Int32 GroundSpeed { get; set; }
        public virtual string FriendlyName { get; set; }
        public virtual string FriendlyType { get; set; }
        public virtual string FriendlyModel { get; set; }
        public EngineType EngineType { get; set; }
        public bool Heavy { get; set; }

        public bool Helo { get; set; }
        public virtual string AircraftModel { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public override string ToString()
        {
            // Callsign must be set before calling, since a null value throws here.
            return this.Callsign.ToUpper();
        }

        public  virtual string Id
        {
            get
            {
                return AircraftId.ToString();
            }
        }

        public Aircraft()
        {
            LastUpdateTime = DateTime.Now;
        }

        public Aircraft(Aircraft parent)
        {
            // With a null parent nothing is copied, and LastUpdateTime stays at DateTime.MinValue
            // because this constructor does not chain to the parameterless one.
            if (parent != null)
            {
                PropertyCopier<Aircraft, Aircraft>.Copy(parent, this);
            }
        }

        public Aircraft(Guid userId)
        {
            this.UserId = userId;
            LastUpdateTime = DateTime.Now;
        }

        public bool IsInRect(GMap.NET.RectLatLng rect)
        {
            return rect.Contains(Latitude, Longitude);
        }
    }


    #endregion
}
