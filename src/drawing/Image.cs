namespace com.galnotia.sw.core.system.drawing
{   
    /// <summary>
    /// Provides image manipulation methods
    /// </summary>
    public class Image : core.BaseClass
    {
        #region Constructor
        /// <summary>
        /// Instantiates a new Image class
        /// </summary>
        public Image()
        {
        }
        #endregion Constructor
    }
}
