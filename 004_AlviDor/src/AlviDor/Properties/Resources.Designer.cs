namespace AlviDor.Properties {
    /// <summary>
    /// 强类型资源类(Resources.resx)
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AlviDor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap loading {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("loading")));
            }
        }
    }
}
