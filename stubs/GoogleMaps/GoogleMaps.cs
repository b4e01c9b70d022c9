// Stand-in for the Google Maps client library (Google.Maps namespaces), with only the members
// that ServerViewModelLib calls. The Static Maps request builds its web address from its inputs
// for real. The geocoding web service cannot be reached here, so GeocodingService answers from a
// local table: the file that the environment variable GOOGLE_MAPS_GEOCODE_TABLE names, one
// address a line, written "address<TAB>latitude,longitude" (invariant culture). An address that
// the table does not hold, or no table at all, is answered with ZeroResults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Google.Maps
{
    public enum ServiceResponseStatus { Ok, ZeroResults, OverQueryLimit }

    public enum MapTypes { Roadmap, Satellite }

    /// <summary>A place given by its address.</summary>
    public class Location
    {
        public Location(string value) { Value = value; }

        public string Value { get; private set; }

        public override string ToString() { return Value; }
    }

    /// <summary>A place given by latitude and longitude; written "lat,lng".</summary>
    public class LatLng : Location
    {
        public LatLng(double latitude, double longitude)
            : base(latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture))
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
    }
}

namespace Google.Maps.StaticMaps
{
    public class StaticMapRequest
    {
        public const string Address = "https://maps.googleapis.com/maps/api/staticmap";

        public StaticMapRequest() { Markers = new List<Location>(); }

        public Location Center { get; set; }
        public int? Zoom { get; set; }
        public System.Drawing.Size Size { get; set; }
        public List<Location> Markers { get; private set; }
        public MapTypes? MapType { get; set; }
        public bool Sensor { get; set; }

        public Uri ToUri()
        {
            var query = new List<string>();
            if (Center != null) query.Add("center=" + Uri.EscapeDataString(Center.ToString()));
            if (Zoom.HasValue) query.Add("zoom=" + Zoom.Value);
            if (!Size.IsEmpty) query.Add("size=" + Size.Width + "x" + Size.Height);
            if (Markers.Count > 0) query.Add("markers=" + string.Join("%7C", Markers.Select(m => Uri.EscapeDataString(m.ToString()))));
            if (MapType.HasValue) query.Add("maptype=" + MapType.Value.ToString().ToLowerInvariant());
            query.Add("sensor=" + (Sensor ? "true" : "false"));
            return new Uri(Address + "?" + string.Join("&", query));
        }
    }
}

namespace Google.Maps.Geocoding
{
    public class GeocodingRequest
    {
        public string Address { get; set; }
        public bool Sensor { get; set; }
    }

    public class Geometry
    {
        public LatLng Location { get; set; }
    }

    public class GeocodeResult
    {
        public Geometry Geometry { get; set; }
    }

    public class GeocodeResponse
    {
        public ServiceResponseStatus Status { get; set; }
        public GeocodeResult[] Results { get; set; }
    }

    public class GeocodingService
    {
        public const string TableVariable = "GOOGLE_MAPS_GEOCODE_TABLE";

        public GeocodeResponse GetResponse(GeocodingRequest request)
        {
            var path = Environment.GetEnvironmentVariable(TableVariable);
            if (!string.IsNullOrEmpty(path) && File.Exists(path) && !string.IsNullOrEmpty(request.Address))
            {
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 2 || !string.Equals(parts[0].Trim(), request.Address.Trim(), StringComparison.OrdinalIgnoreCase)) continue;
                    var latLng = parts[1].Split(',');
                    var location = new LatLng(double.Parse(latLng[0], CultureInfo.InvariantCulture), double.Parse(latLng[1], CultureInfo.InvariantCulture));
                    return new GeocodeResponse
                    {
                        Status = ServiceResponseStatus.Ok,
                        Results = new[] { new GeocodeResult { Geometry = new Geometry { Location = location } } }
                    };
                }
            }
            return new GeocodeResponse { Status = ServiceResponseStatus.ZeroResults, Results = new GeocodeResult[0] };
        }
    }
}
