/*
 * Provides a SOAP client for the PSService web service and the XML types it exchanges. PSService
 * reads its endpoint from application settings and sends each call through
 * SoapHttpClientProtocol.Invoke, then casts the first element of the reply to the declared return
 * type. PartitionSerializationItem and ExcludedObject carry the reply data, and a
 * PartitionSerializationItem can nest further items of its own type in Groups. Each
 * CompletedEventArgs class holds a reply's result array for an asynchronous completion and gives
 * out the result only after checking for an error or a cancellation.
 */
namespace BusinessViewAccessor.BusinessViewAPI {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;

    // The rest of the web reference's proxy beside Reference.cs: the calls its callers make,
    // the types they return, and the event arguments its delegates name.

    /// <remarks/>
    [System.Web.Services.WebServiceBindingAttribute(Name="PSServiceSoap", Namespace="http://services.example/BusinessView/PSService")]
    public partial class PSService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public PSService() {
            // The endpoint is read once, when the proxy is created, so a later change to the
            // setting does not reach an existing instance. Url can still be set on the instance
            // before a call.
            this.Url = global::BusinessViewAccessor.Properties.Settings.Default.BusinessViewAccessor_BusinessViewAPI_PSService;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/BusinessView/PSService/GetCategories", RequestNamespace="http://services.example/BusinessView/PSService", ResponseNamespace="http://services.example/BusinessView/PSService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PartitionSerializationItem[] GetCategories() {
            // The method name must match the SOAP method attribute above. This method has no
            // parameters, so the argument array is empty, and the reply values come back in order
            // with the return value at index 0.
            object[] results = this.Invoke("GetCategories", new object[0]);
            return ((PartitionSerializationItem[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/BusinessView/PSService/GetExcludedObjects", RequestNamespace="http://services.example/BusinessView/PSService", ResponseNamespace="http://services.example/BusinessView/PSService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ExcludedObject[] GetExcludedObjects(string vCenterServer) {
            // The argument array follows the parameter order of the web method, so vCenterServer
            // is its only element.
            object[] results = this.Invoke("GetExcludedObjects", new object[] {
                        vCenterServer});
            return ((ExcludedObject[])(results[0]));
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/BusinessView/PSService")]
    public partial class PartitionSerializationItem {

        private string nameField;

        private string friendlyNameField;

        /// <summary>
        /// Holds items of the same type nested below this one, and CategoryInfo reads this level as
        /// a category's groups. It stays null when the reply carries no groups element.
        /// </summary>
        private PartitionSerializationItem[] groupsField;

        /// <remarks/>
        public string Name {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        /// <remarks/>
        public string FriendlyName {
            get { return this.friendlyNameField; }
            set { this.friendlyNameField = value; }
        }

        /// <remarks/>
        public PartitionSerializationItem[] Groups {
            get { return this.groupsField; }
            set { this.groupsField = value; }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/BusinessView/PSService")]
    public partial class ExcludedObject {

        private string vCenterServerField;

        private string objectMoRefField;

        /// <remarks/>
        public string vCenterServer {
            get { return this.vCenterServerField; }
            set { this.vCenterServerField = value; }
        }

        /// <remarks/>
        public string ObjectMoRef {
            get { return this.objectMoRefField; }
            set { this.objectMoRefField = value; }
        }
    }

    /// <remarks/>
    public partial class GetCategoriesCompletedEventArgs : AsyncCompletedEventArgs {

        private object[] results;

        /// <summary>
        /// Only code in this assembly can build these arguments. The base class keeps the error,
        /// the cancel flag and the caller's state object.
        /// </summary>
        internal GetCategoriesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public PartitionSerializationItem[] Result {
            get {
                // Throws InvalidOperationException when the call was cancelled and
                // TargetInvocationException wrapping Error when it failed, so results is read only
                // after a successful call.
                this.RaiseExceptionIfNecessary();
                return ((PartitionSerializationItem[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public partial class GetExcludedObjectsCompletedEventArgs : AsyncCompletedEventArgs {

        private object[] results;

        internal GetExcludedObjectsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public ExcludedObject[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ExcludedObject[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public partial class GetLastSessionDateCompletedEventArgs : AsyncCompletedEventArgs {

        private object[] results;

        internal GetLastSessionDateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public System.DateTime Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The result arrives boxed in the array and is unboxed here as a DateTime.
                return ((System.DateTime)(this.results[0]));
            }
        }
    }

    // The GetData and SetCategory web methods are not in this tree, so their results stay untyped.

    /// <remarks/>
    public partial class GetDataCompletedEventArgs : AsyncCompletedEventArgs {

        private object[] results;

        internal GetDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public object Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The caller gets the object as it was deserialized and must cast it itself.
                return this.results[0];
            }
        }
    }

    /// <remarks/>
    public partial class SetCategoryCompletedEventArgs : AsyncCompletedEventArgs {

        private object[] results;

        internal SetCategoryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public object Result {
            get {
                this.RaiseExceptionIfNecessary();
                return this.results[0];
            }
        }
    }
}
