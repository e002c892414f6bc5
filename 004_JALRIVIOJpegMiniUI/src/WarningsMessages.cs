/*
 * Holds warning texts and their matching dialog titles as const strings. Const values are copied
 * into the assemblies that use them when those are compiled, so changing one here means rebuilding
 * every assembly that depends on it.
 */
namespace JALRIVIO.JpegMini.UI
{
    public static class WarningsMessages
    {
        // Warnings
        public const string ActivateFirstTime = "We have a great tip for you...";
        /// <summary>
        /// This text is phrased as a yes/no question, so the dialog that shows it needs a way to
        /// confirm or cancel closing.
        /// </summary>
        public const string ClosingDuringProcessing = "JPEGmini has not finished optimizing your files. Closing the window will stop the optimizing process. Are you sure you want to close the window?";
        public const string AfterSelectFileFolder = "JPEGmini will overwrite your original files replacing them with JPEGmini versions.";

        // Titles
        public const string ActivateFirstTimeTitle = "Thank you for purchasing JPEGmini Pro";
        /// <summary>
        /// A second title for the same first-activation message; ActivateFirstTime has no separate
        /// free text of its own.
        /// </summary>
        public const string ActivateFirstTimeFreeTitle = "Thank you for using JPEGmini";
        public const string ClosingDuringProcessingTitle = "Operation still in progress";
        public const string AfterSelectFileFolderTitle = "Note: Files will be replaced";     
    }
}
