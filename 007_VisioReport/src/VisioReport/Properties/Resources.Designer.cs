namespace VisioReport.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisioReport.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        internal static string ConnectObjects {
            get {
                return ResourceManager.GetString("ConnectObjects", resourceCulture);
            }
        }
        
        internal static string DropCallouts {
            get {
                return ResourceManager.GetString("DropCallouts", resourceCulture);
            }
        }
        
        internal static string DropShapes {
            get {
                return ResourceManager.GetString("DropShapes", resourceCulture);
            }
        }
        
        internal static string ErrorReason {
            get {
                return ResourceManager.GetString("ErrorReason", resourceCulture);
            }
        }
        
        internal static string ErrorsOccured {
            get {
                return ResourceManager.GetString("ErrorsOccured", resourceCulture);
            }
        }
        
        internal static string InitializeGenerator {
            get {
                return ResourceManager.GetString("InitializeGenerator", resourceCulture);
            }
        }
        
        internal static string Layout {
            get {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }
        
        internal static string NoClusters {
            get {
                return ResourceManager.GetString("NoClusters", resourceCulture);
            }
        }
        
        internal static string NoVMotion {
            get {
                return ResourceManager.GetString("NoVMotion", resourceCulture);
            }
        }
        
        internal static string ReadData {
            get {
                return ResourceManager.GetString("ReadData", resourceCulture);
            }
        }
        
        internal static string ReadVMR {
            get {
                return ResourceManager.GetString("ReadVMR", resourceCulture);
            }
        }
        
        internal static string SaveReports {
            get {
                return ResourceManager.GetString("SaveReports", resourceCulture);
            }
        }
        
        internal static string SuccessfullyGenerated {
            get {
                return ResourceManager.GetString("SuccessfullyGenerated", resourceCulture);
            }
        }
        
        internal static string VMotionProblemReason {
            get {
                return ResourceManager.GetString("VMotionProblemReason", resourceCulture);
            }
        }
    }
}
