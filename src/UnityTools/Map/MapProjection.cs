/*
 * Converts between longitude/latitude and whole-pixel positions on a Web Mercator map of 256-pixel
 * tiles at one zoom level. The constructor sizes the globe as 256·2^zoom pixels and derives the
 * scale factors that both conversions share.
 */
using System;
using UnityTools.Utils;

namespace UnityTools.Map
{
    public class MapProjection
    {
        readonly double pixelTileSize = 256;
        /// <summary>
        /// Multiplying by this turns radians into degrees; the next field does the reverse.
        /// </summary>
        readonly double degreesToRadiansRatio = 180 / Math.PI;
        readonly double radiansToDegreesRatio = Math.PI / 180;
        readonly PointD pixelGlobeCenter;
        readonly double xPixelsToDegreesRatio;
        readonly double yPixelsToRadiansRatio;

        public MapProjection(double zoomLevel)
        {
            double globePixelSize = pixelTileSize * Math.Pow(2, zoomLevel);
            xPixelsToDegreesRatio = globePixelSize / 360;
            yPixelsToRadiansRatio = globePixelSize / (2 * Math.PI);
            var halfGlobePixelSize = globePixelSize / 2;
            pixelGlobeCenter = new PointD(halfGlobePixelSize, halfGlobePixelSize);
        }

        public PointD FromCoordinatesToPixel(Gps gpsPosition)
        {
            PointD xyPosition = new PointD(gpsPosition.lng, gpsPosition.lat);
            double x = Math.Round(pixelGlobeCenter.x + xyPosition.x * xPixelsToDegreesRatio);
            // The sine of latitude is clamped to ±0.9999 so the logarithm stays finite near the
            // poles.
            double f = Math.Min(Math.Max(Math.Sin(xyPosition.y * radiansToDegreesRatio), -0.9999), 0.9999);
            // Negated so that north lies at smaller y; at zoom 0, latitude 0 and longitude 180
            // give (256, 128).
            double y = Math.Round(pixelGlobeCenter.y + .5 * Math.Log((1 + f) / (1 - f)) * -yPixelsToRadiansRatio);

            return new PointD(x, y);
        }

        public Gps FromPixelToCoordinates(PointD pixel)
        {
            double x = (pixel.x - pixelGlobeCenter.x) / xPixelsToDegreesRatio;
            // Because FromCoordinatesToPixel rounds, converting back gives the pixel's
            // coordinates, not the original input.
            double y = (2 * Math.Atan(Math.Exp((pixel.y - pixelGlobeCenter.y) / -yPixelsToRadiansRatio)) - Math.PI / 2) * degreesToRadiansRatio;

            return new Gps(y, x);
        }
    }
}
