/*
 * Gives strongly typed access to the project's resource file. The class keeps one lazily created
 * ResourceManager and an optional culture override, both static and shared by every caller of this
 * class.
 */
namespace RalraTra.ClientWpf.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor does nothing, because every member shown is static and can be read
        /// without an instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Returnerer den cachelagrede ResourceManager-forekomst, der bruges af denne klasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built on the first read and the same instance is returned on
                // later reads. It is found by the resource base name inside the assembly that
                // holds this class.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RalraTra.ClientWpf.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Tilsidesæt den aktuelle tråds CurrentUICulture-egenskab for alle
        ///   ressourceopslag ved at bruge denne stærkt indtastede ressourceklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // The value starts as null and is only stored and returned here. Nothing in this
                // class applies it to a lookup.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
