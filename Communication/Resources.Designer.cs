namespace Communication {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Communication.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelled.
        /// </summary>
        internal static string CANCELLED {
            get {
                return ResourceManager.GetString("CANCELLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot detect connection.
        /// </summary>
        internal static string CANNOT_DETECT_CONNECTION {
            get {
                return ResourceManager.GetString("CANNOT_DETECT_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  MONITOR&gt;.
        /// </summary>
        internal static string COMM_DIRECTION_RCV {
            get {
                return ResourceManager.GetString("COMM_DIRECTION_RCV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PC&gt;.
        /// </summary>
        internal static string COMM_DIRECTION_SEND {
            get {
                return ResourceManager.GetString("COMM_DIRECTION_SEND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error from monitor.
        /// </summary>
        internal static string COMMAND_ERROR {
            get {
                return ResourceManager.GetString("COMMAND_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        internal static string COMMAND_SUCCESS {
            get {
                return ResourceManager.GetString("COMMAND_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting....
        /// </summary>
        internal static string CONNECTING {
            get {
                return ResourceManager.GetString("CONNECTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canceled.
        /// </summary>
        internal static string DETECT_CANCEL {
            get {
                return ResourceManager.GetString("DETECT_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NG.
        /// </summary>
        internal static string DETECT_NACK_PACKET {
            get {
                return ResourceManager.GetString("DETECT_NACK_PACKET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnected.
        /// </summary>
        internal static string DISCONNECTED {
            get {
                return ResourceManager.GetString("DISCONNECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End delay.
        /// </summary>
        internal static string END_DELAY {
            get {
                return ResourceManager.GetString("END_DELAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication failed.
        /// </summary>
        internal static string ERROR_AUTH {
            get {
                return ResourceManager.GetString("ERROR_AUTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication method is not supported.
        /// </summary>
        internal static string ERROR_COMM_METHOD {
            get {
                return ResourceManager.GetString("ERROR_COMM_METHOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not connected.
        /// </summary>
        internal static string ERROR_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("ERROR_NOT_CONNECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        internal static string FINISH {
            get {
                return ResourceManager.GetString("FINISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish batch processing.
        /// </summary>
        internal static string FINISH_BATCH_PROC {
            get {
                return ResourceManager.GetString("FINISH_BATCH_PROC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid batch file path.
        /// </summary>
        internal static string INVALID_BATCH_FILE_PATH {
            get {
                return ResourceManager.GetString("INVALID_BATCH_FILE_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option is not supported or model name is incorrect...
        ///	Check OPTION setting in MENU, then check FIRMWARE REVISION setting in SETUP MENU. Current model name is:{0}.
        /// </summary>
        internal static string ON_ERROR_BATCH_PROC {
            get {
                return ResourceManager.GetString("ON_ERROR_BATCH_PROC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option is not supported or model name is incorrect...
        ///Check OPTION setting in MENU, then check FIRMWARE REVISION setting in SETUP MENU. Please setting OPTION ON and restart this tool. Current model name is:{0}.
        /// </summary>
        internal static string ON_ERROR_FORMAT {
            get {
                return ResourceManager.GetString("ON_ERROR_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port is closed.
        /// </summary>
        internal static string PORT_CLOSED {
            get {
                return ResourceManager.GetString("PORT_CLOSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send user command: {0}.
        /// </summary>
        internal static string SEND_USER_CMND_FORMAT {
            get {
                return ResourceManager.GetString("SEND_USER_CMND_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start batch processing.
        /// </summary>
        internal static string START_BATCH_PROC {
            get {
                return ResourceManager.GetString("START_BATCH_PROC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay: {0} msec.
        /// </summary>
        internal static string START_DELAY_FORMAT {
            get {
                return ResourceManager.GetString("START_DELAY_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        internal static string SUCCESS {
            get {
                return ResourceManager.GetString("SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout.
        /// </summary>
        internal static string TIMEOUT {
            get {
                return ResourceManager.GetString("TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unkown response.
        /// </summary>
        internal static string UNKNOWN_RESPONSE {
            get {
                return ResourceManager.GetString("UNKNOWN_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Status code=0x{0:X} Data=
        ///{1}).
        /// </summary>
        internal static string UNKOWN_COMMAND_ERROR_FORMAT {
            get {
                return ResourceManager.GetString("UNKOWN_COMMAND_ERROR_FORMAT", resourceCulture);
            }
        }
    }
}
