using System;

namespace Velteto.BodeAnalyzer.BodeCommon
{
    /// <summary>
    /// Names and file versions that the program, its file converter and the automation interface share.
    /// </summary>
    public static class BodeConstants
    {
        /// <summary>
        /// File name of the program's executable; any other host counts as an automation client.
        /// </summary>
        public static readonly string BodeExeName = "BodeAnalyzer.exe";

        public static readonly string FRAnalyzerExeName = "FRAnalyzer.exe";

        /// <summary>
        /// Registry App Paths key under which the installation path is looked up.
        /// </summary>
        public static string RegistryAppPathKey = BodeExeName;

        /// <summary>
        /// File format versions. FILE_x_y and Versionx_y name the format, Version_nn the software
        /// release that wrote it; the names of one format share its value.
        /// </summary>
        public enum FileVers
        {
            Version_None = 0,
            FILE_1_0 = 1, Version1_0 = FILE_1_0,
            FILE_1_1 = 2, Version1_1 = FILE_1_1, Version_15 = FILE_1_1,
            FILE_2_0 = 3, Version2_0 = FILE_2_0, Version_20 = FILE_2_0,
            FILE_2_1 = 4, Version2_1 = FILE_2_1, Version_23 = FILE_2_1,
            FILE_2_2 = 5, Version2_2 = FILE_2_2, Version_274 = FILE_2_2,
            FILE_2_3 = 6, Version2_3 = FILE_2_3, Version_29 = FILE_2_3,
            FILE_3_0 = 7, Version3_0 = FILE_3_0, Version_30 = FILE_3_0,
            FILE_3_1 = 8, Version3_1 = FILE_3_1, Version_31 = FILE_3_1,
            FILE_3_2 = 9, Version3_2 = FILE_3_2, Version_32 = FILE_3_2,
            FILE_3_3 = 10, Version3_3 = FILE_3_3, Version_33 = FILE_3_3,
            FILE_3_4 = 11, Version3_4 = FILE_3_4, Version_34 = FILE_3_4,
            FILE_4_1 = 12, Version4_1 = FILE_4_1, Version_36 = FILE_4_1,
            FILE_4_2 = 13, Version4_2 = FILE_4_2, Version_39 = FILE_4_2,
            FILE_4_3 = 14, Version4_3 = FILE_4_3, Version_41 = FILE_4_3,
            FILE_4_4 = 15, Version4_4 = FILE_4_4, Version_43 = FILE_4_4,
            FILE_5_0 = 16, Version5_0 = FILE_5_0
        }
    }
}
