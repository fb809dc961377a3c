/*
 * Calls a SOAP 1.1 file storage web service. Each of the three methods wraps its model in a
 * one-element array and sends it through Invoke as a document/literal, wrapped call. It then casts
 * the first element of the reply to the declared return type. The endpoint URL is fixed once, in
 * the constructor, from ApiConfig. The four EventArgs classes carry no data.
 */
namespace Services.FileUpload {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    
    /// <summary>
    /// 文件存储服务 FileUpload.asmx 的代理，SOAP 1.1
    /// </summary>
    [WebServiceBinding(Name="FileUploadSoap", Namespace="http://tempuri.org/")]
    public class FileUpload : SoapHttpClientProtocol {
        
        public FileUpload() {
            // The base URL is joined without a separator, so it has to end with '/' for the
            // address to point at FileUpload.asmx under it.
            this.Url = ApiConfig.FileUploadBaseUrl + "FileUpload.asmx";
        }
        
        /// <summary>
        /// The SOAPAction value and the request and response namespaces have to match the
        /// service's, or the server cannot route or read the call; Wrapped puts the model inside an
        /// element named after the method.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CanUpload", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public ReturnModelOfBoolean CanUpload(CanUploadParamsModel model) {
            // Index 0 of Invoke's result is the return value; if the reply holds another type, the
            // cast throws InvalidCastException.
            return (ReturnModelOfBoolean)this.Invoke("CanUpload", new object[] { model })[0];
        }
        
        [SoapDocumentMethod("http://tempuri.org/SaveFile", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public ReturnModelOfString SaveFile(UploadFileModel model) {
            return (ReturnModelOfString)this.Invoke("SaveFile", new object[] { model })[0];
        }
        
        [SoapDocumentMethod("http://tempuri.org/DeleteFile", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public ReturnModelOfBoolean DeleteFile(UploadFileModel model) {
            return (ReturnModelOfBoolean)this.Invoke("DeleteFile", new object[] { model })[0];
        }
    }
    
    /// <summary>
    /// No data is carried, so a handler learns nothing beyond the fact that an event was raised.
    /// </summary>
    public class CanUploadCompletedEventArgs : System.EventArgs {
    }
    
    public class DeleteFileCompletedEventArgs : System.EventArgs {
    }
    
    public class GetUserUploadedSizeCompletedEventArgs : System.EventArgs {
    }
    
    public class SaveFileCompletedEventArgs : System.EventArgs {
    }
}
