namespace Services.FileUpload {
    using System.Xml.Serialization;
    using System;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseReturnModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnModelOfString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnModelOfBoolean))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnModelOfInt32))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseParamsModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UploadFileModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CanUploadParamsModel))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class TokenModel {
        
        private bool isNeedCheckTokenField;
        
        private int useridField;
        
        private long timeField;
        
        private string tokenField;
        
        /// <remarks/>
        public bool IsNeedCheckToken {
            get {
                return this.isNeedCheckTokenField;
            }
            set {
                this.isNeedCheckTokenField = value;
            }
        }
        
        /// <remarks/>
        public int userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public long time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <remarks/>
        public string token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnModelOfString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnModelOfBoolean))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReturnModelOfInt32))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BaseReturnModel : TokenModel {
        
        private int codeField;
        
        private string msgField;
        
        private object tagField;
        
        /// <remarks/>
        public int code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public string msg {
            get {
                return this.msgField;
            }
            set {
                this.msgField = value;
            }
        }
        
        /// <remarks/>
        public object Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ReturnModelOfString : BaseReturnModel {
        
        private string dataField;
        
        /// <remarks/>
        public string data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ReturnModelOfBoolean : BaseReturnModel {
        
        private bool dataField;
        
        /// <remarks/>
        public bool data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ReturnModelOfInt32 : BaseReturnModel {
        
        private int dataField;
        
        /// <remarks/>
        public int data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UploadFileModel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CanUploadParamsModel))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BaseParamsModel : TokenModel {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UploadFileModel : BaseParamsModel {
        
        private int uploadTypeField;
        
        private string fileNameField;
        
        private string extensionField;
        
        private byte[] bytesField;
        
        private long totalSizeField;
        
        /// <remarks/>
        public int UploadType {
            get {
                return this.uploadTypeField;
            }
            set {
                this.uploadTypeField = value;
            }
        }
        
        /// <remarks/>
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        public string Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Bytes {
            get {
                return this.bytesField;
            }
            set {
                this.bytesField = value;
            }
        }
        
        /// <remarks/>
        public long TotalSize {
            get {
                return this.totalSizeField;
            }
            set {
                this.totalSizeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CanUploadParamsModel : BaseParamsModel {
        
        private long totalSizeField;
        
        /// <remarks/>
        public long TotalSize {
            get {
                return this.totalSizeField;
            }
            set {
                this.totalSizeField = value;
            }
        }
    }
}
