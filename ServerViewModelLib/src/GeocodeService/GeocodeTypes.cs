/*
 * WCF's data contract serializer maps these types to the service's XML by the Name and Namespace
 * in their attributes, and the client proxy calls its two operations through the interface.
 */
namespace ServerViewModelLib.GeocodeService {
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Data contracts and the service contract that the geocode service client above uses, with
    /// only the members its classes name.
    /// </summary>
    [DataContract(Name="RequestBase", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public class RequestBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [DataContract(Name="ResponseBase", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public class ResponseBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// With no DataMember members, these types carry no content in either direction.
    /// </summary>
    [DataContract(Name="Address", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public class Address {
    }

    [DataContract(Name="GeocodeOptions", Namespace="http://dev.virtualearth.net/webservices/v1/geocode")]
    public class GeocodeOptions {
    }

    [DataContract(Name="Location", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public class Location {
    }

    [DataContract(Name="GeocodeResult", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public class GeocodeResult {
    }

    /// <summary>
    /// ConfigurationName is the contract name the client endpoint in the application configuration
    /// has to give.
    /// </summary>
    [ServiceContract(Namespace="http://dev.virtualearth.net/webservices/v1/geocode/contracts", ConfigurationName="GeocodeService.IGeocodeService")]
    public interface IGeocodeService {
        /// <summary>
        /// With no Action set, WCF builds the SOAP action from the contract namespace, the
        /// interface name and the method name.
        /// </summary>
        [OperationContract]
        GeocodeResponse Geocode(GeocodeRequest request);

        [OperationContract]
        GeocodeResponse ReverseGeocode(ReverseGeocodeRequest request);
    }
}
