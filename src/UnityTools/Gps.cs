/*
 * Holds a latitude/longitude pair as two doubles. Distance passes both points to
 * GpsUtils.Distance. Equality compares the raw values exactly, with no tolerance.
 */
using UnityTools.Utils;

namespace UnityTools
{
    public struct Gps
    {
        public double lat, lng;

        public Gps(double lat = 0d, double lng = 0d)
        {
            this.lat = lat;
            this.lng = lng;
        }

        public double Distance(Gps to)
        {
            return GpsUtils.Distance(lat, lng, to.lat, to.lng);
        }

        public override string ToString()
        {
            return "[lat: " + lat + ", lnt: " + lng + "]";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Gps))
            {
                return false;
            }

            Gps g = (Gps)obj;
            // Doubles are compared with ==, so a NaN coordinate makes a value unequal even to
            // itself. The same rule applies in operator ==.
            return lat == g.lat && lng == g.lng;
        }

        public override int GetHashCode()
        {
            // XOR of the two component hashes, so values that Equals treats as equal always hash
            // alike.
            return lat.GetHashCode() ^ lng.GetHashCode();
        }

        public static bool operator ==(Gps x, Gps y)
        {
            return x.lat == y.lat && x.lng == y.lng;
        }

        public static bool operator !=(Gps x, Gps y)
        {
            return !(x == y);
        }
    }
}
