namespace AccessToSDF.Properties {
	
	
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		internal Resources() {
		}
		
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AccessToSDF.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static global::System.Drawing.Bitmap EXIT {
			get {
				object obj = ResourceManager.GetObject("EXIT", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap Key {
			get {
				object obj = ResourceManager.GetObject("Key", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static global::System.Drawing.Bitmap Money {
			get {
				object obj = ResourceManager.GetObject("Money", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
	}
}
