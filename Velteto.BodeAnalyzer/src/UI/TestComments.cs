namespace Velteto.BodeAnalyzer.BodeCommon
{
    /// <summary>
    /// File name parts of documents with test comments (the zipped format the program saves).
    /// </summary>
    public static class TestComments
    {
        /// <summary>Extension of the program's own document files, with its dot.</summary>
        public const string EXTENSION_FILE_NAME = ".bodex";
    }
}
