namespace SharedStrings {
    public class LocalizationResourceManager {
        private static System.Resources.ResourceManager _resourceManager = null;

        public static System.Resources.ResourceManager Manager
        {
            get
            {
                if (_resourceManager == null) _resourceManager = new System.Resources.ResourceManager(typeof(Resources));
                return _resourceManager;
            }
        }

   }
}
