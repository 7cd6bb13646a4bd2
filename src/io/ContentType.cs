namespace com.galnotia.sw.core.system.io
{
    /// <summary>
    /// Emumeration of file content types
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// Type none
        /// </summary>
        NONE, 
        /// <summary>
        /// Type PDF
        /// </summary>
        PDF,
        /// <summary>
        /// Type PNG
        /// </summary>
        PNG
    }
}
