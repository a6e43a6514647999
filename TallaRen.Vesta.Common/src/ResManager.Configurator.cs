namespace TallaRen.Vesta.Common {
    public partial class ResManager {

        /// <summary>
        ///   Title of the Configurator's new-version window (NewVersionMessage.axaml).
        /// </summary>
        public static string NewVersionMessageWindowTitle {
            get {
                return ResourceManager.GetString("NewVersionMessageWindowTitle", resourceCulture);
            }
        }
    }
}
