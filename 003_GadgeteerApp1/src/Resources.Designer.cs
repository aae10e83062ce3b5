namespace GadgeteerApp1 {
    using Microsoft.SPOT;
    
    
    internal class Resources {
        
        private static System.Resources.ResourceManager manager;
        
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if ((Resources.manager == null)) {
                    Resources.manager = new System.Resources.ResourceManager("GadgeteerApp1.Resources", typeof(Resources).Assembly);
                }
                return Resources.manager;
            }
        }

        internal static Font GetFont(FontResources id) {
            return ((Font)(ResourceUtility.GetObject(Resources.ResourceManager, id)));
        }
        
        [System.SerializableAttribute()]
        internal enum FontResources : short {
            
            small = 13070,
            
            NinaB = 18060,
        }
    }
}
