namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// Test comments stored in three text forms that must be kept in step.
    /// </summary>
    public interface ITestComments : ICustomXMLSerializable
    {
        /// <summary>
        /// Property to get/set the comments in plain text
        /// </summary>
        string CommentPlainText{ get; set; }
    
        /// <summary>
        /// Property to get/set the comments in rich text
        /// </summary>
        string CommentRTFText{ get; set; }
        /// <summary>
        /// The HTML form of the same comment held by the plain and RTF properties.
        /// </summary>
        string CommentHTMLText { get; set; }
        /// <summary>
        /// Property to get/Set the enabled-state of the commnets
        /// </summary>
        bool Enabled { get; set; }
    }
}
