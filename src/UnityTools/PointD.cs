/*
 * A plain pair of doubles, x and y, with value equality by exact comparison of both fields. The
 * hash XORs the two component hashes, which keeps it consistent with Equals.
 */
namespace UnityTools
{
    public struct PointD
    {
        public double x, y;

        public PointD(double x = 0d, double y = 0d)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "[" + x + ", " + y + "]";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PointD))
            {
                return false;
            }

            PointD d = (PointD)obj;
            return x == d.x && y == d.y;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode();
        }

        /// <summary>
        /// Same test as Equals, without the boxing that the object parameter needs. As there, a NaN
        /// component never compares equal.
        /// </summary>
        public static bool operator ==(PointD x, PointD y)
        {
            return x.x == y.x && x.y == y.y;
        }

        public static bool operator !=(PointD x, PointD y)
        {
            return !(x == y);
        }
    }
}
